/*
 * A share panel holding a screenshot. Awake allocates a screen-sized RGB24 texture, and Start
 * hides the panel. applyScreenShoot fills the texture from the screen, shows it as a sprite, and
 * calls GlobalFunction.Map1EditorInitializeLevel and then onFinish. shareClicked hides the panel,
 * hands the texture to GlobalFunction and, when a NativeShare exists, shares the file at
 * GlobalFunction.screenShotPath.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UMShareAsk : MonoBehaviour
{
    Texture2D tex;
    private void Awake()
    {
        int screenWidth = Screen.width;
        int screenHeight = Screen.height;

        tex = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false);

    }

    private void Start()
    {
        gameObject.SetActive(false);
    }


    public void shareClicked()
    {

        gameObject.SetActive(false);

        GlobalFunction.clickedShareOnMap1Editor(tex);

        NativeShare  nativeShare = FindObjectOfType<NativeShare>();

        if (nativeShare != null)
        {
            nativeShare.callActionShare(GlobalFunction.screenShotPath , "");
        }
    }




    public void show()
    {
        // The last sibling draws on top of the other UI under the same parent.
        transform.SetAsLastSibling();

        gameObject.SetActive(true);
        
    }

    public System.Collections.IEnumerator applyScreenShoot(Action onFinish)
    {
        yield return new WaitForEndOfFrame(); //LETS RENDER FIRST
        int screenWidth = Screen.width;
        int screenHeight = Screen.height;

        tex.ReadPixels(new Rect(0, 0, screenWidth, screenHeight), 0, 0);
        tex.Apply();
        tex.wrapMode = TextureWrapMode.Clamp;

        Image image = transform.Find("Board/Image/Image").GetComponent<Image>();

        // Width over height: 1920 by 1080 gives about 1.78.
        image.GetComponent<AspectRatioFitter>().aspectRatio = (float)tex.width / tex.height;
        image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));


        GlobalFunction.Map1EditorInitializeLevel();

        onFinish.Invoke();
    }
}
