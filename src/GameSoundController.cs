/*
 * Keeps one sound-effect player alive across scene loads. Named clips each get their own
 * AudioSource, copied from the template source and kept in a list; later plays of the same name,
 * matched without regard to case, reuse that source. playOneShot instead fires a clip straight
 * through the template source and does not track it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSoundController : MonoBehaviour {
    public static GameSoundController controller;

    private AudioSource source;

    private List<AudioResource> audioResources = new List<AudioResource>();

    void Awake(){
        // This runs before the singleton check, so every instance sets 30 fps, even a duplicate
        // that is about to destroy itself. SceneSwitch.loadScene later raises the rate to 60.
        Application.targetFrameRate = 30;
        // A duplicate instance destroys its own GameObject, so the static controller stays on the
        // first one.
        if(controller != null){
            Destroy(gameObject);
            return;
        }
        controller = this;
        DontDestroyOnLoad(gameObject);

        source = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Returns the clip length in seconds, or -1 when no clip loaded. The loop flag is reapplied
    /// whether the source is new or reused.
    /// </summary>
    public float playAudio(string audioName,string audioResource,bool loop = true){
        AudioResource retAudioResource = getAudioResources(audioName);
        if(retAudioResource != null){
            retAudioResource.source.loop = loop;
            retAudioResource.source.Play();

            if(retAudioResource.source.clip == null){
                return -1f;
            }
            return retAudioResource.source.clip.length;
        }

        AudioResource AudioResource = new AudioResource(gameObject,source,audioName,audioResource,loop);
        audioResources.Add(AudioResource);

        AudioResource.source.Play();

        if(AudioResource.source.clip == null){
            return -1f;
        }
        return AudioResource.source.clip.length;
    }

    public void stopAudio(string audioName,bool destroy = true){
        AudioResource retAudioResource = getAudioResources(audioName);
        if(retAudioResource == null){
            return;
        }
        retAudioResource.source.Stop();
        if(destroy){
            Destroy(retAudioResource);
        }
    }

    public void playOneShot(string audioName){
        // Loads the clip from Resources on every call. Nothing is added to the list, so stopAudio
        // cannot reach a sound started this way.
        source.PlayOneShot(Resources.Load(audioName,typeof(AudioClip)) as AudioClip);
    }

    /// <summary>
    /// The inner Destroy gets an AudioSource, so it goes to Unity's Object.Destroy and removes just
    /// that component before the list entry is dropped.
    /// </summary>
    private void Destroy(AudioResource audioResource){
        Destroy(audioResource.source);
        audioResources.Remove(audioResource);
    }

    public void enableController(bool enable){
        gameObject.SetActive(enable);
    }

    /// <summary>
    /// Linear scan without regard to case; the first match wins.
    /// </summary>
    private AudioResource getAudioResources(string name){
        foreach(AudioResource audioResource in audioResources){
            if(audioResource.name.ToLower().Equals(name.ToLower())){
                return audioResource;
            }
        }
        return null;
    }

    // Inner

    public class AudioResource{
        public AudioSource source;
        public string name;
        public AudioResource(GameObject toGameObject,AudioSource sourceComponent,string audioName,string audioResource,bool loop){
            // The copied component is enabled explicitly and then given the clip loaded from the
            // resource path.
            this.source = UniGOFunc.CopyComponent(sourceComponent,toGameObject);
            this.source.enabled = true;
            this.source.clip = Resources.Load(audioResource,typeof(AudioClip)) as AudioClip;
            this.source.loop = loop;
            this.name = audioName;
        }
    }
}
