/*
 * A toggle that shows or hides the water object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class UMWater : MonoBehaviour
{
    public Transform water;
	Toggle toggle;

	public void setButtonValue(bool isOn)
	{
		if(toggle == null)
		{
			toggle = GetComponent<Toggle>();

			toggle.onValueChanged.AddListener(onValueChanged);
            // Set directly because giving isOn its current value raises no onValueChanged.
            water.gameObject.SetActive(isOn);
		}

		

		toggle.isOn = isOn;

	}

	void onValueChanged( bool value )
	{
		water.gameObject.SetActive( value );
	}


}
