using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Lets the player turn 2D gravity to any of four directions with the Up, Down, Right and Left
/// buttons under this object. Awake records the scene's gravity strength as a downward base vector,
/// sets gravity down and greys out directions that are turned off. Each direction method restarts
/// time and rotates the base vector, and the current direction's button is made non-interactive.
/// </summary>
public class GravitySwitcher : MonoBehaviour {
    Vector2 standardGravity;

    Button upButton;
    Button downButton;
    Button rightButton;
    Button leftButton;

    public bool useLeft = true, useRight = true, useUp = true, useDown = true;

    void Awake () {
        standardGravity = Physics2D.gravity;

        // Mostly sideways gravity has its components swapped so the larger one lies on y, e.g.
        // (-9.8, 0) becomes (0, -9.8).
        if (Mathf.Abs(standardGravity.x) > Mathf.Abs(standardGravity.y))
        {
            standardGravity = new Vector2(standardGravity.y, standardGravity.x);
        }

        // The base always points down, with x non-negative and y non-positive, e.g. (0.5, 9.8)
        // becomes (0.5, -9.8).
        standardGravity = new Vector2(Mathf.Abs(standardGravity.x), -Mathf.Abs(standardGravity.y));

        upButton = transform.Find("Up").GetComponent<Button>();
        downButton = transform.Find("Down").GetComponent<Button>();
        rightButton = transform.Find("Right").GetComponent<Button>();
        leftButton = transform.Find("Left").GetComponent<Button>();

        // The starting direction is down. Its button is disabled and the other three wait for the
        // player's choice.
        activeButton(downButton);
        Physics2D.gravity = standardGravity;
        updateUI();
    }

    public void updateUI()
    {
        useButton(upButton, useUp);
        useButton(downButton, useDown);
        useButton(rightButton, useRight);
        useButton(leftButton, useLeft);
    }

    void useButton(Button button, bool use)
    {
        if (!use)
        {
            // A turned-off direction keeps a faint image but loses its Button and
            // ButtonLurchController, so it can no longer be clicked.
            button.GetComponent<Image>().color = new Color(1, 1, 1, 0.15f);
            Destroy(button.GetComponent<ButtonLurchController>());
            Destroy(button.GetComponent<Button>());
        }
    }

    public void up()
    {
        // Choosing a direction also ends a pause, such as the zero time scale that
        // Map4_GameStateController sets in Awake.
        Time.timeScale = 1;
        Physics2D.gravity = new Vector2(standardGravity.x, -standardGravity.y);
        activeButton(upButton);
    }

    public void down()
    {
        Time.timeScale = 1;
        Physics2D.gravity = new Vector2(standardGravity.x, standardGravity.y);
        activeButton(downButton);
    }

    public void right()
    {
        Time.timeScale = 1;
        // The sideways directions reuse the base magnitude: with base (0, -9.8), right gives (9.8,
        // 0) and left gives (-9.8, 0).
        Physics2D.gravity = new Vector2(-standardGravity.y, standardGravity.x);
        activeButton(rightButton);
    }

    public void left()
    {
        Time.timeScale = 1;
        Physics2D.gravity = new Vector2(standardGravity.y, standardGravity.x);
        activeButton(leftButton);
    }

    /// <summary>
    /// The current direction's button is disabled; every other direction takes a click through its
    /// own button.
    /// </summary>
    void activeButton(Button button)
    {
        // Buttons of unused directions were destroyed by useButton and are skipped.
        if (upButton) upButton.interactable = true;
        if (downButton) downButton.interactable = true;
        if (rightButton) rightButton.interactable = true;
        if (leftButton) leftButton.interactable = true;
        button.interactable = false;
    }
}
