/*
 * Shows a panel of answer buttons. showPanel activates the panel, optionally sets a text at a
 * given path, destroys the previous call's buttons and clones the template once per
 * ButtonProperties, naming and labelling each clone with its text. Clicking a clone runs its event
 * and then, when closeOnClick is set, hidePanel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// A question panel with one button per answer. The buttons are clones of the first child of
/// "Board/Buttons", which stays an inactive template.
/// </summary>
public class AskPanelController : MonoBehaviour
{
    public class ButtonProperties
    {
        public string text;
        public UnityEvent onClick;

        public ButtonProperties(string text, UnityEvent onClick)
        {
            this.text = text;
            this.onClick = onClick;
        }
    }

    /// <summary>
    /// Clones from the last showPanel call; cleared on each call so answers never pile up.
    /// </summary>
    private List<GameObject> shownButtons = new List<GameObject>();

    public void showPanel(ButtonProperties[] buttons, bool closeOnClick, string textPath, string text = null)
    {
        gameObject.SetActive(true);

        if (textPath != null && text != null)
        {
            transform.Find(textPath).GetComponent<Text>().text = text;
        }

        Transform buttonsParent = transform.Find("Board/Buttons");
        Transform template = buttonsParent.GetChild(0);
        // Kept off so the template itself never shows among the answers.
        template.gameObject.SetActive(false);

        foreach (GameObject shown in shownButtons)
        {
            Destroy(shown);
        }
        shownButtons.Clear();

        foreach (ButtonProperties properties in buttons)
        {
            Transform button = UniGOFunc.Instantiate(template, buttonsParent);
            button.name = properties.text;
            button.gameObject.SetActive(true);
            button.GetComponentInChildren<Text>().text = properties.text;

            // Each listener captures its own answer's event; a null event still lets the close
            // step run.
            UnityEvent onClick = properties.onClick;
            button.GetComponentInChildren<Button>().onClick.AddListener(() =>
            {
                if (onClick != null)
                {
                    onClick.Invoke();
                }
                if (closeOnClick)
                {
                    hidePanel();
                }
            });
            shownButtons.Add(button.gameObject);
        }
    }

    public void hidePanel()
    {
        gameObject.SetActive(false);
    }
}
