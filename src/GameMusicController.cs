/*
 * Keeps one music player alive across scene loads and plays named tracks from Resources. Each new
 * name gets its own AudioSource, copied from this object's template source and kept in a list.
 * Later plays of the same name, matched without regard to case, restart that source instead of
 * loading the clip again. stopAudio halts a track and by default removes its source, so the next
 * play of that name loads the clip afresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameMusicController : MonoBehaviour {
    public static GameMusicController controller;

    private AudioSource source;

    private List<AudioResource> audioResources = new List<AudioResource>();

    void Awake(){
        // A second instance, such as one placed in a later scene, destroys itself, so the static
        // controller keeps pointing at the first one.
        if(controller != null){
            Destroy(gameObject);
            return;
        }
        controller = this;
        DontDestroyOnLoad(gameObject);

        source = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Returns the clip length in seconds, or -1 when the resource path loaded no clip. The loop
    /// flag is reapplied on every call, including replays.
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

    /// <summary>
    /// This overload takes an AudioResource. The Destroy call inside it passes an AudioSource, so
    /// it resolves to Unity's Object.Destroy and removes only that component, not this GameObject.
    /// </summary>
    private void Destroy(AudioResource audioResource){
        Destroy(audioResource.source);
        audioResources.Remove(audioResource);
    }

    /// <summary>
    /// Deactivating this GameObject silences every AudioSource on it, because inactive objects play
    /// nothing.
    /// </summary>
    public void enableController(bool enable){
        gameObject.SetActive(enable);
    }

    /// <summary>
    /// Linear scan where the first match wins. playAudio never adds a second entry for a name it
    /// already finds.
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
            // Copies the template's settings onto a new component on the target object and enables
            // that copy, whatever the template's own enabled state.
            this.source = UniGOFunc.CopyComponent(sourceComponent,toGameObject);
            this.source.enabled = true;
            this.source.clip = Resources.Load(audioResource,typeof(AudioClip)) as AudioClip;
            this.source.loop = loop;
            this.name = audioName;
        }
    }
}
