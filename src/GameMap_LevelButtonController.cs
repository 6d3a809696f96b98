/*
 * Dresses one level button from its saved star value. The Star image and the enabled or locked
 * background are chosen case by case, then the label shows the one-based level number, so levelID
 * 0 reads 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMap_LevelButtonController : MonoBehaviour
{
    public Sprite _levelEnabled, _levelLocked;
    public Sprite[] starSprite;

    public void setInform(int levelID, int star,bool preOpened)
    {
        Transform level = transform.GetChild(0);
        Transform text = level.GetChild(0);
        Transform starTransform = level.Find("Star");
        Text ui = text.GetComponent<Text>();

        if (star >= 0)
        {
            setImage(starTransform, starSprite[star]);
            setImage(level, _levelEnabled);
        }
        else if (star == -2 || preOpened)
        {
            setImage(starTransform, starSprite[0]);
            setImage(level, _levelEnabled);
        }
        else
        {
            setImage(starTransform, starSprite[0]);
            setImage(starTransform, starSprite[0]);
            setImage(level, _levelLocked);
        }

        ui.text = (levelID + 1).ToString();
        level.gameObject.SetActive(true);
        starTransform.gameObject.SetActive(true);
    }

    void setImage(Transform transform, Sprite sprite)
    {
        Image image = transform.GetComponent<Image>();
        image.sprite = sprite;
    }
}
