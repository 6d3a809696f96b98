/*
 * At start, builds a horizontally scrolling level picker from a template page inside the Levels
 * child. Buttons are split into pages of itemPerLayout. Each button opens its level as official,
 * and the final slot becomes a create-new button that opens the editor on the next free ID. Side
 * clamps are sized so that one page sits centered, and the page holding the last-played level is
 * centered when its dimensions change.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class UMLevelsPanelController : MonoBehaviour
{

    ScrollRect scrollRect;

    public int itemPerLayout = 10;

    Transform lastPlayLevel;

    // Use this for initialization
    void Start()
    {
        scrollRect = GetComponent<ScrollRect>();

        RectTransform thisTransform = GetComponent<RectTransform>();
        int lastPlayLevelValue = UMPref.getLastPlayLevel(); 
        int numberOfLevel = UMPref.numberOfLevel();

        //generated Levels panel, contains levelLayout ( <= 6 items)
        RectTransform levels = transform.Find("Levels").GetComponent<RectTransform>();

        //levelLayout block
        RectTransform levelLayout = levels.transform.Find("LevelLayout").GetComponent<RectTransform>();

        //0 : frame
        //1 : create new button
        RectTransform frame = levelLayout.GetChild(0).GetComponent<RectTransform>();
        RectTransform createNewLevel = levelLayout.GetChild(1).GetComponent<RectTransform>();

        //remove first element (also the frame) 
        createNewLevel.SetParent( GetComponentInParent<Canvas>().transform ) ;
        frame.SetParent(null);

        
        // Scales the template width from a 1280 reference to this panel: a 1000-wide template in a
        // 1920-wide panel gives 1500.
        float layoutWidth = levelLayout.rect.width / 1280 * thisTransform.rect.width;
        

        //generate list of levels panel
        RectTransform[] allLevelPanels = generateChildOfChild( frame,  levelLayout, levels, layoutWidth,
            numberOfLevel+1 , itemPerLayout   );



        // One more panel is made than there are saved levels. Panel i opens level i under the
        // label i+1. With 3 levels, panels 0 to 3 are made, and panel 3 is then swapped for
        // create-new, which edits ID 3.
        for (int i = 0; i < allLevelPanels.Length; i++)
        {

            allLevelPanels[i].name = "Level " + (i + 1);


            //add onClick to the created level buttons
            Button clickableButton = allLevelPanels[i].Find("Button").GetComponent<Button>();

            int newi = i;
            clickableButton.onClick.AddListener(() => openLevel(newi));

            allLevelPanels[i].Find("Button/Text").GetComponent<Text>().text = "" + ( i + 1);
            
        }

        //destroy the first frame level layout
        Destroy(levelLayout.gameObject);
        Destroy(frame.gameObject);


        //destroy the last one, and put the create new level in
        createNewLevel.SetParent(allLevelPanels[allLevelPanels.Length - 1].parent);
        // The create-new button takes the extra last panel's page and sibling position before that
        // panel is destroyed.
        createNewLevel.SetSiblingIndex(allLevelPanels[allLevelPanels.Length - 1].GetSiblingIndex());

        Destroy(allLevelPanels[allLevelPanels.Length - 1].gameObject);

        allLevelPanels[allLevelPanels.Length - 1] = createNewLevel;


        //add on click to the last one
        createNewLevel.GetComponentInChildren<Button>().onClick.AddListener(
            () => addLevel(numberOfLevel));



        //get clamp width
        float clampWidth = (thisTransform.rect.width - layoutWidth 
            - (scrollRect.content.GetComponent<HorizontalLayoutGroup>().spacing * 2)) / 2;
        
        //setwidth of locks
        RectTransform clampRight = transform.Find("Levels/ClampRight").GetComponent<RectTransform>();
        RectTransform clampLeft = transform.Find("Levels/ClampLeft").GetComponent<RectTransform>();

        // Each clamp gets half of what is left after one page and two spacings: a 1920 panel, 1500
        // page and spacing 20 give (1920 - 1500 - 40) / 2 = 190.
        clampRight.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal ,  clampWidth);
        clampLeft.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, clampWidth);


        //focus in the last play level
        lastPlayLevel = allLevelPanels[lastPlayLevelValue];
        // lastPlayLevelValue indexes 0 to numberOfLevel. loadEditor stores numberOfLevel, which
        // lands on the create-new slot. Centering waits for this panel's dimension-change
        // callback.
        lastPlayLevel.gameObject.AddComponent<ContentDimensionChangeCallBack>().onChange.AddListener(
                     () => levelPositionChange());

        //hide navigator when number of level <= 10
        if ( numberOfLevel+1 <= itemPerLayout )
        {

            // Hidden when all panels fit one page: with itemPerLayout 10 and 9 levels there are 10
            // panels.
            Transform navigator = transform.Find("Button");

            navigator.Find("Left").gameObject.SetActive(false);
            navigator.Find("Right").gameObject.SetActive(false);
        }

    }


    void levelPositionChange()
    {
        Vector2 ScrollRectPos = getMidPosition( scrollRect.transform.GetComponent<RectTransform>() );
        Vector2 LastPlayLevelPos = getMidPosition( lastPlayLevel.parent.GetComponent<RectTransform>() );

        // Shifts the content sideways by the world-space gap between the viewport centre and the
        // centre of the page holding the last-played panel.
        scrollRect.content.Translate( new Vector3( ScrollRectPos.x - LastPlayLevelPos.x, 0, 0));
    }
    

    Vector2 getMidPosition( RectTransform transform)
    {
        return transform.TransformPoint(transform.rect.min + (transform.rect.max - transform.rect.min)/2 );
    }

    RectTransform[] generateChildOfChild(
        RectTransform prefab   , RectTransform layout, RectTransform parent,
        float layoutWidth , int length, int numberPerLayout )
    {
		int oldFirstSibling = layout.GetSiblingIndex();

		RectTransform newLayout = UniGOFunc.Instantiate<RectTransform>(layout, parent);
		// Each clone is moved so that exactly oldFirstSibling + 1 other children follow it, which
		// puts each new page directly after the one made before it.
		newLayout.SetSiblingIndex(layout.parent.childCount - oldFirstSibling-2);
        newLayout.name = "LevelLayout0";
        newLayout.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, layoutWidth);

        RectTransform[] levelPanels = new RectTransform[length];

        for (int i = 0; i < length; i++)
        {
            levelPanels[i] = UniGOFunc.Instantiate<RectTransform>(prefab, newLayout);
            levelPanels[i].name = "Level " + i;

            // Opens a new page after every numberPerLayout panels, except after the last panel.
            // With 10 per page and 11 panels, panel 10 starts page two; with exactly 10 panels, no
            // empty page is made.
            if (i % numberPerLayout == numberPerLayout - 1 && i != (length - 1))
            {
                //create new layout
                newLayout = UniGOFunc.Instantiate<RectTransform>(layout,   parent);

				newLayout.SetSiblingIndex(layout.parent.childCount - oldFirstSibling-2 );
				newLayout.name = "LevelLayout " + ((i + 1) / numberPerLayout + 1);
				newLayout.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, layoutWidth);
            }

            levelPanels[i].localScale = new Vector2(1,1);

        }

        return levelPanels;
    }
    
    public void openLevel( int levelID)
    {
        UMSceneSwitch.loadLevel(levelID, true);
    }


    public void addLevel(int newLevelID)
    {
        UMSceneSwitch.loadEditor(  newLevelID );
    }
}
