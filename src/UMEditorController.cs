/*
 * Editor-scene buttons that save, reset, test or close the level at UMSceneSwitch.currentID. The
 * shared touched flag lets only the first click act, since each path ends in a scene load.
 * getValue stores NewItemContainer's transforms and the water state as JSON. Save clears the draft
 * and writes that JSON as the saved content, while test writes it only as a draft and plays it as
 * unofficial.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class UMEditorController :  MonoBehaviour
{

	bool touched = false;

	public void save()
	{

		if (touched)
		{
			return;
		}

		touched = true;

		string value = getValue();

		UMPref.savePreLevel( UMSceneSwitch.currentID   , "");

		UMPref.saveLevel( UMSceneSwitch.currentID  , value);

		UMSceneSwitch.loadLevel( UMSceneSwitch.currentID, true);
	} 
	
	public void reset()
	{
		if(touched)
		{
			return;
		}
		touched = true;

		UMPref.savePreLevel( UMSceneSwitch.currentID, "" );

		UMSceneSwitch.loadEditor( UMSceneSwitch.currentID);
	}

	string getValue()
	{

		UMFunction.TransformsProperties transformProperties = new UMFunction.TransformsProperties(   GameObject.Find("NewItemContainer").GetComponent<RectTransform>()) ;

		transformProperties.inWater = FindObjectOfType<UMWater>().water.gameObject.activeSelf;

		String value = JsonUtility.ToJson(transformProperties);
		return value;
	}

	public void test()
	{
		if (touched)
		{
			return;
		}
		touched = true;

		string value = getValue();


		UMPref.savePreLevel(UMSceneSwitch.currentID , value );

        UMSceneSwitch.loadLevel(  UMSceneSwitch.currentID, false);
	}



	public void close()
	{
		if (touched)
		{
			return;
		}
		touched = true;

		// Plays the level officially only if its ID is below the saved level count. With 3 levels,
		// IDs 0 to 2 reopen, while ID 3 clears its draft and returns to the menu.
		if( UMPref.numberOfLevel()-1 >= UMSceneSwitch.currentID )
        {
            UMSceneSwitch.loadLevel(UMSceneSwitch.currentID, true);
        }
        else
        {
            UMPref.savePreLevel(UMSceneSwitch.currentID, "");
            UMSceneSwitch.toMenu();
        }
	}
}
