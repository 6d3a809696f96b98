/*
 * At Awake, rebuilds the editor's level from the draft content, or from the saved content when the
 * draft is null or blank. If both are blank, the guide is shown instead. Each child then gets an
 * RSRegister if it lacks one, and every Rigidbody2D under it becomes Static so pieces stay still
 * while editing. Last, the water toggle is set from the loaded data.
 */
using UnityEngine;

public class UMEditorLevelInitializer : MonoBehaviour
{
    public Transform guide;

    void Awake()
	{
        int levelID = UMSceneSwitch.currentID;
        string loadValue = UMPref.loadLevelPreContent(levelID);
        if (loadValue == null || loadValue.Trim().Length == 0)
        {
            loadValue = UMPref.loadLevelContent(levelID);
        }

        UMFunction.TransformsProperties transformsProperties = JsonUtility.FromJson<UMFunction.TransformsProperties>(loadValue);

        if (loadValue != null && loadValue.Trim().Length != 0)
        {
            UMFunction.TransformsPropertiesToTransform(transform,
                transformsProperties , ItemPane.items);
        }
        else
        {
            guide.gameObject.SetActive(true);
        }

        foreach (Transform child in transform)
        {
            if (child.GetComponent<RSRegister>() == null)
            {
                child.gameObject.AddComponent<RSRegister>();
            }

            Rigidbody2D[] rigBodys = child.GetComponentsInChildren<Rigidbody2D>();

            foreach (Rigidbody2D r in rigBodys)
            {
                r.bodyType = RigidbodyType2D.Static;
            }
        }


        // A null parse result turns the water toggle off.
        FindObjectOfType<UMWater>().setButtonValue(transformsProperties == null ? false : transformsProperties.inWater);
    }


}
