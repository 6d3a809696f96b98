using UnityEngine;

/// <summary>
/// Plays the current map's background tracks one after another, looping the list, and is kept
/// across scenes. A second copy destroys itself.
/// </summary>
public class AutomaticLoopAudioController : MonoBehaviour
{
    public static AutomaticLoopAudioController instance;

    private string[] tracks;
    private int trackIndex = -1;
    private string currentTrack;
    private float remaining;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        tracks = GameSceneList.mapsInformation[GameGlobalEnviroment.mapID].backgroundMusics;
    }

    void Update()
    {
        // A copy being destroyed plays nothing.
        if (instance != this)
            return;

        if (currentTrack != null)
        {
            remaining -= Time.unscaledDeltaTime;
            if (remaining > 0)
                return;
        }

        trackIndex = (trackIndex + 1) % tracks.Length;
        currentTrack = tracks[trackIndex];
        // A clip that failed to load gives a length of -1, so the next frame moves on.
        remaining = GameMusicController.controller.playAudio(currentTrack, currentTrack, false);
    }

    public void destroyBackgroundMusic()
    {
        if (currentTrack != null)
        {
            GameMusicController.controller.stopAudio(currentTrack);
        }
        instance = null;
        Destroy(gameObject);
    }
}
