/*
 * Fills and animates the end-of-level panel and routes its buttons. Start calls UpdateValue, which
 * hides the panel by scaling it to zero, shows a covering Coater, writes the title, drops the
 * next-level button when it does not apply, builds one row per entry of parameters from the first
 * row, sets the stars, then scales the panel in after a short delay while the cover fades out. The
 * public fields are read there, so they must be set before Start runs. Each button shows an
 * interstitial ad first, then calls its assigned event, or a default scene change when none is
 * set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UMLevelCompleteController : MonoBehaviour
{
	public class LevelComplete_Parameter
	{
		public string name;
		public string value;
		public Color nameColor;
		public Color valueColor;
		public LevelComplete_Parameter(string name, string value, string nameColor = null, string valueColor = null)
		{
			// The colors arrive as strings, possibly null, and each is passed to parseColor with a
			// fixed preset color as its second argument.
			this.nameColor = UniversalFunc.parseColor(nameColor, UniversalFunc.parseColor("4D4E6A"));
			this.valueColor = UniversalFunc.parseColor(valueColor, UniversalFunc.parseColor("FFBC00"));
			this.name = name;
			this.value = value;
		}
	}
	[System.NonSerialized] public int numberOfStar = 0;
	[System.NonSerialized] public bool levelFinish = false;
	[System.NonSerialized] public LevelComplete_Parameter[] parameters = {};
	[System.NonSerialized] public bool win = true;
	[System.NonSerialized] public bool useNextLevelButton = true;
	/// <summary>
	/// These events are not serialized, so they stay null unless code assigns them, and each button
	/// then falls back to its scene switch.
	/// </summary>
	[System.NonSerialized] public UnityEngine.Events.UnityEvent onNextLevel, onResetButton, onMainMenu;
	private void Start()
	{
		UpdateValue();
		transform.localScale = new Vector3(1,1,1);
	}
	public void UpdateValue()
	{
		//초기화
		Transform panel = transform.Find("Background");
		panel.localScale = new Vector3(0,0,0);

		//패널을 생성하는 Coater를 생성시킨다.
		RectTransform coater = transform.Find("Coater").GetComponent<RectTransform>();
		coater.gameObject.SetActive(true);
		BoxCollider2D coaterColl = coater.GetComponent<BoxCollider2D>();
		// The collider's box is matched to the Coater's rect size.
		coaterColl.size = coater.rect.size;


		Text title = transform.Find("Background/Top/Title/Text").GetComponent<Text>();
		Transform button = transform.Find("Background/Button");
		if (!win)
		{
			title.text = GameLanguage.getText("LF");
			// A lost level never offers a next level. A won level with levelFinish set, or without
			// useNextLevelButton, drops the button as well.
			Destroy(button.Find("Next level Button").gameObject);
		}
		else
			title.text = GameLanguage.getText("LC");
		if (win && (levelFinish || !useNextLevelButton))
		{
			Destroy(button.Find("Next level Button").gameObject);
		}
		
		/*패널 파라미터 셋팅하기*/
		Transform parameter = transform.Find("Background/Parameter");
		Transform template = parameter.GetChild(0);
		// The existing children are listed before any clone is made, so the loop below removes the
		// template and old rows but never the new ones.
		GameObject[] childs = UniGOFunc.getAllChildren(parameter.gameObject);
		foreach (LevelComplete_Parameter param in parameters)
		{
			// Clones go under the template's parent and are all built from the template before it
			// is destroyed.
			Transform parambg = UniGOFunc.Instantiate(template, template.parent);

			Text titleText = parambg.Find("Label").GetComponent<Text>();
			Text valueText = parambg.Find("Param").GetComponent<Text>();

			titleText.text = param.name;
			titleText.color = param.nameColor;
			valueText.text = param.value;
			valueText.color = param.valueColor;
			parambg.localScale = new Vector3(1, 1, 1);

		}

		foreach(GameObject child in childs)
		{
			Destroy(child);
		}

		UMLevelComplete_StarController star = transform.Find("Background/Top/Star").GetComponent<UMLevelComplete_StarController>();
		star.setValue(numberOfStar);

		// The panel appears after 0.25 s while the cover fades to transparent over 0.3 s.
		StartCoroutine(activePanel(0.25f));
		iTween.FadeTo(coater.gameObject, iTween.Hash("alpha", 0.0f, "time", 0.3, "easeType", "easeInSine"));
	}
	IEnumerator activePanel(float time)
	{
		yield return new WaitForSeconds(time);

		Transform panel = transform.Find("Background");
		panel.localScale = new Vector3(1, 1, 1);
	}
	public void nextLevelButton()
	{
		GlobalFunction.showIntersitialAds();
		if (onNextLevel != null) { onNextLevel.Invoke(); return; }
		SceneSwitch.loadNextLevel();
	}
	public void resetButton()
	{
		GlobalFunction.showIntersitialAds();
		if (onResetButton != null) { onResetButton.Invoke(); return; }
		SceneSwitch.loadScene();
	}
	public void mainMenuButton()
	{
		GlobalFunction.showIntersitialAds();
		if (onMainMenu != null) { onMainMenu.Invoke(); return; }
		SceneSwitch.loadParentScene();
	}
}
