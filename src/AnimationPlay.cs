/*
 * Coroutine helpers drive legacy Animation clips by a clock that ignores Time.timeScale, so clips
 * still play while the game is paused. Each frame they add the real time that has passed to a
 * progress counter, set the state's normalizedTime from it, and call Sample to apply the pose.
 * Both Play overloads do this and differ in callback type and clock; the second caps each step at
 * 0.2 s. ReverseNonTimeScale runs a clip from its end back to its start. These must be run through
 * StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public static class AnimationPlay
{
    /// <summary>
    /// When useTimeScale is true the clip just starts normally and the coroutine ends without
    /// calling onComplete. When it is false, onComplete fires only after a non-looping clip reaches
    /// its length; a looping clip never finishes.
    /// </summary>
    public static IEnumerator Play(this Animation animation, string clipName, bool useTimeScale, System.Action onComplete = null)
    {
        if (!useTimeScale)
        {
            AnimationState _currState = animation[clipName];
            bool isPlaying = true;
            float _progressTime = 0.0F;
            float _timeAtLastFrame = 0.0F;
            float _timeAtCurrentFrame = 0.0F;
            float deltaTime = 0.0f;

            animation.Play(clipName);
            _timeAtLastFrame = Time.realtimeSinceStartup;

            while (isPlaying)
            {
                _timeAtCurrentFrame = Time.realtimeSinceStartup;
                deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
                _timeAtLastFrame = _timeAtCurrentFrame;

                _progressTime += deltaTime;
                // Progress is turned into a fraction of the clip, e.g. 0.5 s into a 2 s clip gives
                // 0.25.
                _currState.normalizedTime = _progressTime / _currState.length;
                animation.Sample();

                if (_progressTime >= _currState.length)
                {
                    if (_currState.wrapMode != WrapMode.Loop)
                    {
                        isPlaying = false;
                    }
                    else
                    {
                        // A loop restarts from zero, so any time past the end in that frame is
                        // dropped.
                        _progressTime = 0.0f;
                    }
                }

                yield return new WaitForEndOfFrame();
            }

            // One more frame is yielded before the callback runs.
            yield return null;
            onComplete?.Invoke();
        }
        else
            animation.Play(clipName);
    }

    public static IEnumerator ReverseNonTimeScale(this Animation animation, AnimationClip _clip, System.Action onComplete = null)
    {
        // The state is looked up by clip name before the clip is assigned, so the Animation must
        // already contain that clip.
        AnimationState _currState = animation[_clip.name];
        bool isPlaying = true;
        float _progressTime = 0.0F;
        float _timeAtLastFrame = 0.0F;
        float _timeAtCurrentFrame = 0.0F;
        float deltaTime = 0.0f;

        animation.clip = _clip;
        Debug.Log(animation.clip.name);

        _timeAtLastFrame = Time.realtimeSinceStartup;

        while (isPlaying)
        {
            _timeAtCurrentFrame = Time.realtimeSinceStartup;
            deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
            _timeAtLastFrame = _timeAtCurrentFrame;

            _progressTime += deltaTime;

            // The animation is played only around Sample and stopped again, so it stays stopped
            // between frames while the sampled pose stays in place.
            animation.Play();
            // Time counts down from the end, e.g. 0.5 s into a 2 s clip samples at 0.75.
            _currState.normalizedTime = 1 - _progressTime / _currState.length;
            animation.Sample();
            animation.Stop();

            // The end test uses the clip's length; the state's time is then reset to 0 but not
            // sampled again.
            if (_progressTime >= _clip.length)
            {
                _currState.normalizedTime = 0;
                isPlaying = false;
            }

            yield return new WaitForEndOfFrame();
        }

        yield return null;
        onComplete?.Invoke();
    }

	/// <summary>
	/// This overload is not an extension method and takes a UnityEvent. Its clock is the system
	/// time, and each step is capped: a 1.5 s stall advances the clip by only 0.2 s.
	/// </summary>
	public static IEnumerator Play(Animation animation, string clipName, bool useTimeScale, UnityEvent onComplete = null)
	{
		if (!useTimeScale) {
			AnimationState _currState = animation [clipName];
			bool isPlaying = true;
			float _progressTime = 0.0f;
			double _timeAtLastFrame = 0.0f;
			double _timeAtCurrentFrame = 0.0f;
			float deltaTime = 0.0f;

			animation.Play (clipName);

			_currState.normalizedTime = 0.0f;
			_timeAtLastFrame = currentTime ();

            while(isPlaying)
            {
                _timeAtCurrentFrame = currentTime();

                deltaTime = (float)(_timeAtCurrentFrame - _timeAtLastFrame);

                if(deltaTime > 0.2f)
                {
                    deltaTime = 0.2f;
                }

                _timeAtLastFrame = _timeAtCurrentFrame;

                _progressTime += deltaTime;
                _currState.normalizedTime = _progressTime / _currState.length;
                animation.Sample();

                if (_progressTime >= _currState.length)
                {
                    if (_currState.wrapMode != WrapMode.Loop)
                    {
                        isPlaying = false;
                    }
                    else
                    {
                        _progressTime = 0.0f;
                    }
                }

                yield return new WaitForEndOfFrame();
            }

            yield return null;
            onComplete?.Invoke();
        }
        else
            animation.Play(clipName);
	}

	/// <summary>
	/// DateTime ticks are 100-nanosecond units, so dividing by 10,000,000 gives seconds, e.g.
	/// 25,000,000 ticks is 2.5 s.
	/// </summary>
	static double currentTime()
	{
		return System.DateTime.Now.Ticks / 10000000.0;
	}
}
