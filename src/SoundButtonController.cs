/*
 * Toggles the saved sound setting when the attached Button is clicked and swaps the image to the
 * matching sprite. Start first shows the stored state.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButtonController : MonoBehaviour {

    public Sprite soundOn;
    public Sprite soundOff;

    private Image buttonImage;

	// Use this for initialization
	void Start () {

        buttonImage = GetComponent<Image>();
       
        buttonImage.sprite = GamePref.isSoundEnable()?soundOn:soundOff;
        GetComponent<Button>().onClick.AddListener(() => {
            clicked();
        });

    }
	 
    private void clicked() {
        // Reads the stored flag rather than the current sprite, so the toggle always follows the
        // saved state.
        setSound(!GamePref.isSoundEnable());
    }

    private void setSound(bool on) {
        GamePref.setSoundEnable(on);
        buttonImage.sprite = on?soundOn:soundOff;
    }
}
