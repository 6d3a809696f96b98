/*
 * Turns the Left and Right buttons, and the A/D and arrow keys, into a signed force sent to a
 * ControllableEngine every frame. The press and release handlers only set held flags and tint the
 * button images, and Update converts the flags into force. A press also sets time scale to 1
 * unless a LinePhysics2D line is being drawn. setEngine swaps the engine and enables all child
 * objects.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonDriveController : DriveController
{
    public float force;

    private ControllableEngine engine;

    private bool isRight, isLeft;

    public Color touchColor = UniversalFunc.parseColor("51AF00");
    private Color defaultColor = UniversalFunc.parseColor("ffffff");
    private bool RightPrefer = true;

    private Image rightButton, leftButton;

    // Use this for initialization
    void Start()
    {
        engine = FindObjectOfType<ControllableEngine>();
        // Requires children named exactly Right and Left, each with an Image component.
        rightButton = transform.Find("Right").GetComponent<Image>();
        leftButton = transform.Find("Left").GetComponent<Image>();

        rightButton.color = defaultColor;
        leftButton.color = defaultColor;
    }

    // Update is called once per frame
    void Update()
    {
        // Returning here also skips the keyboard checks below, so key presses made while no engine
        // is set are not seen.
        if (engine == null)
            return;

        // With both held, the later press wins: with force 10, holding Right then pressing Left
        // gives -10, and releasing Left returns to +10.
        if (isRight && isLeft)
        {
            if (RightPrefer)
            {
                engine.setForce(force);
            }
            else
            {
                engine.setForce(-force);
            }
        }
        else if (isRight)
        {
            engine.setForce(force);
        }
        else if (isLeft)
        {
            engine.setForce(-force);
        }
        else
        {
            engine.setForce(0f);
        }




        // Keys reuse the button handlers with null event data, which the handlers never read.
        if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            OnLeftDown(null);
        }
        if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.LeftArrow))
        {
            OnLeftUp(null);
        }

        if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
        {
            OnRightDown(null);
        }
        if (Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.RightArrow))
        {
            OnRightUp(null);
        }
    }

    public void OnRightDown(BaseEventData eventData)
    {
        activeTime();
        RightPrefer = true;
        isRight = true;
        rightButton.color = touchColor;
    }

    public void OnRightUp(BaseEventData eventData)
    {
        isRight = false;
        rightButton.color = defaultColor;
    }

    public void OnLeftDown(BaseEventData eventData)
    {
        activeTime();
        RightPrefer = false;
        isLeft = true;
        leftButton.color = touchColor;

    }

    private void activeTime()
    {
        LinePhysics2D lp = FindObjectOfType<LinePhysics2D>();
        // Time scale is left unchanged when no LinePhysics2D exists or a line is being drawn.
        if (lp != null && !lp.isLineDrawing())
        {
            Time.timeScale = 1f;
        }
    }

    public void OnLeftUp(BaseEventData eventData)
    {
        isLeft = false;
        leftButton.color = defaultColor;

    }

    public override void setEngine(ControllableEngine engine)
    {
        this.engine = engine;
        activeContent();
    }

    private void activeContent()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }
}
