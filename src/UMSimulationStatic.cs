/*
 * Button handlers for the simulation scene. gameCompleted and gameOver start the popup coroutines
 * on this object's UMSimulationComplete with no delay. The navigation handlers share one clicked
 * flag, so only the first click leaves the scene.
 */
using UnityEngine;
using UnityEngine.Events;
public class UMSimulationStatic : MonoBehaviour
{
	bool clicked = false;

	public void gameCompleted()
    {
        StartCoroutine( GetComponent<UMSimulationComplete>().gameComplete(  UniGOFunc.uppderCanvas().transform , 0) );
    }


    public void gameOver()
    {
        StartCoroutine( GetComponent<UMSimulationComplete>().gameOver(  UniGOFunc.uppderCanvas().transform , 0) );
	}

    public void exitButtonClicked()
    {

        //xu ly editor hoac ko 
        if (clicked)
        {
            return;
        }


        clicked = true;
		// Official plays return to the menu, while test plays go back to editing the same level.
		if (UMLevelInitializer.useOffical)
            UMSceneSwitch.toMenu();
        
        else
        {
            UMSceneSwitch.loadEditor(UMSceneSwitch.currentID);
        }
	}

	public void resetButtonClicked()
	{

		if (clicked)
		{
			return;
		}

		clicked = true;

		SceneSwitch.reloadCurrentScene();
	}

	public void nextLevelClicked()
	{

		if (clicked)
		{
			return;
		}

		clicked = true;

		// Clamped to the last saved level: with 5 levels, next from ID 4 reloads ID 4.
		UMSceneSwitch.loadLevel( Mathf.Min( UMPref.numberOfLevel() - 1, UMSceneSwitch.currentID + 1 ) , true);

	}

	public void editorButtonClicked()
	{

		if (clicked)
		{
			return;
		}

		clicked = true;

		UMSceneSwitch.loadEditor(UMSceneSwitch.currentID);
	}
}
