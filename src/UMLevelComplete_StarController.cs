/*
 * Shows a star rating by turning off the inner image of each child at or past the given count. A
 * star's sound plays only if that star's image is still enabled. Images are only ever switched off
 * here, never back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class UMLevelComplete_StarController : MonoBehaviour {
    public AudioClip starAudio;

    public Sprite starEnable;
    public Sprite starDisable;

    private AudioSource audioSource;

	// Use this for initialization
	void Start () {
        audioSource = GetComponent<AudioSource>();
	}


    private void setStar(int number){
        for(int i=0;i<transform.childCount;i++){
            // For example, with five children and a value of 3, children 3 and 4 lose their image.
            if(i < number){
                continue;
            } 
            // Diable this is a magic way
            transform.GetChild(i).GetChild(0).GetComponent<Image>().enabled = false;
        }
    }

    public void setValue(int value){
        setStar(value);
    }

    public void playSound(int id){
        // id must be a valid child index, and that child's first child must hold an Image.
        if(transform.GetChild(id).GetChild(0).GetComponent<Image>().enabled){
            audioSource.PlayOneShot(starAudio);
        }
    }
}
