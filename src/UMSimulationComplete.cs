/*
 * Shows the end-of-level popup in the simulation scene. gameComplete and gameOver each wait the
 * given delay. Then, only if no popup has been shown, they set finished and instantiate the
 * LevelComplete prefab under the given canvas. They pass it the star count, this component's three
 * UnityEvents and one LINES entry with the line count from LinePhysics2D. A loss sets win false
 * with zero stars.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class UMSimulationComplete : MonoBehaviour
{
    public UnityEvent onNextLevel ;
    public UnityEvent onResetButton;
    public UnityEvent onMainMenu;
    /// <summary>
    /// Not serialized, so each instance starts with the false set here rather than an inspector
    /// value.
    /// </summary>
    [System.NonSerialized]
    public bool finished = false;

    public IEnumerator gameComplete(Transform  upperCanvas, float delay)
    {

        yield return new WaitForSeconds(delay);

        // Checked after the wait, so whichever coroutine resumes first shows its popup and the
        // other does nothing.
        if(finished == false)
        {
            finished = true;

            UnityEngine.Object completeObject = Resources.Load("LevelComplete", typeof(Transform));
            LinePhysics2D linePhysics = GameObject.FindObjectOfType<LinePhysics2D>();

            int numberOfStar = getCurrentStar();
            int numberOfLine = linePhysics.lineCount;


            Transform complete = UniGOFunc.Instantiate(completeObject as Transform, upperCanvas);
            LevelCompleteController levelComplete = complete.GetComponent<LevelCompleteController>();

            // A next level exists only if currentID + 1 is below the level count: with 5 levels,
            // ID 3 gets the button and ID 4 does not.
            if (UMPref.numberOfLevel()-1 < UMSceneSwitch.currentID+1)
            {
                levelComplete.useNextLevelButton = false;
            }
            else
            {
                levelComplete.useNextLevelButton = true;
            }

            levelComplete.numberOfStar = numberOfStar;
            levelComplete.onMainMenu = onMainMenu;
            levelComplete.onResetButton = onResetButton ;
            levelComplete.onNextLevel = onNextLevel;

            levelComplete.parameters = new LevelCompleteController.LevelComplete_Parameter[]
            {
                new LevelCompleteController.LevelComplete_Parameter( "LINES" , numberOfLine.ToString()  , null, "32B000FF" ), //with hexadecimal colour format
            };
        }
    }

    public int getCurrentStar()
    {
        LinePhysics2D physics = GameObject.FindObjectOfType<LinePhysics2D>();

        float numberOfLine =  physics.lineCount;
        // Fewer lines earn more stars: up to 2 lines give 3, 3 to 4 give 2, 5 to 6 give 1, and 7
        // or more give 0.
        if ( numberOfLine <= 2)
            return 3;
        if (numberOfLine <= 4)
            return 2;

        if (numberOfLine <= 6)
            return 1;
        return 0;

    }

    public IEnumerator gameOver(Transform upperCanvas, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (finished == false)
        {
            finished = true;

            UnityEngine.Object completeObject = Resources.Load("LevelComplete", typeof(Transform));
            LinePhysics2D linePhysics = GameObject.FindObjectOfType<LinePhysics2D>();

            int numberOfStar = 0;
            int numberOfLine = linePhysics.lineCount;


            Transform complete = UniGOFunc.Instantiate(completeObject as Transform, upperCanvas);
            LevelCompleteController levelComplete = complete.GetComponent<LevelCompleteController>();

            levelComplete.win = false;
            levelComplete.numberOfStar = numberOfStar;
            levelComplete.onMainMenu = onMainMenu;
            levelComplete.onResetButton = onResetButton;
            levelComplete.onNextLevel = onNextLevel;
            levelComplete.parameters = new LevelCompleteController.LevelComplete_Parameter[]
            {
                new LevelCompleteController.LevelComplete_Parameter( "LINES" , numberOfLine.ToString()  , null, "32B000FF" ), //with hexadecimal colour format
            };
        }
        
    }
}
