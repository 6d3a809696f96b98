/*
 * Tests the user-made level feature end to end: the level list's paging and slot buttons, the
 * editor's loading, piece dragging, frame gestures and save buttons, playing a stored level with
 * water replacers and win or loss panels, and the share button's screenshot flow. Each test first
 * calls one setup helper (List, Editor or Play, or builds the share objects inline), which
 * registers prefabs with Resources, stores level text through UMPref and builds a canvas
 * hierarchy. Then it drives input or events and advances time with Frames or Seconds. The fields
 * hold the objects a setup helper built, and static state such as UMSceneSwitch.currentID and
 * UMLevelInitializer.useOffical is set before the scene objects are activated.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class UserMadeTests : GameTest
{
    /// <summary>
    /// Set by the setup helpers: canvas by Editor, Play and the share test; rs, water, pane, box,
    /// guide and editor only by Editor; sim, lines and level only by Play. Read them only after the
    /// matching helper has run.
    /// </summary>
    Canvas canvas;
    RectangleScaler rs;
    UMWater water;
    ItemPane pane;
    Transform box, level;
    GameObject guide;
    UMEditorController editor;
    UMSimulationStatic sim;
    LinePhysics2D lines;

    /// <summary>
    /// Records the sibling Image's enabled state at the first LateUpdate only, because ??= assigns
    /// just while first is still null. The share test uses it to catch the button image being
    /// hidden during that first frame.
    /// </summary>
    class Probe : MonoBehaviour
    {
        public bool? first;
        void LateUpdate() => first ??= GetComponent<Image>().enabled;
    }

    /// <summary>
    /// A rigidbody piece with a square BoxCollider2D of side size, so the default gives a 100 by
    /// 100 collider.
    /// </summary>
    static GameObject Piece(string name, float size = 100, Transform parent = null)
    {
        var go = Make(name, parent, typeof(Rigidbody2D));
        go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        return go;
    }

    /// <summary>
    /// Registers the piece under its name so Resources.Load can find it; mass defaults to 1, which
    /// the Play tests rely on for the plain UMSquare.
    /// </summary>
    static Transform Prefab(string name, float mass = 1)
    {
        var go = Piece(name);
        go.GetComponent<Rigidbody2D>().mass = mass;
        Resources.Add(name, go);
        return go.transform;
    }

    static void Items()
    {
        // Resets ItemPane's private static _items to null through reflection before the prefabs
        // are registered, because static fields keep their value from one test to the next.
        typeof(ItemPane).GetField("_items", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        foreach (string n in new[] { "UMSquare", "UMTriangle", "UMCircle", "UMSquare_Body", "UMTriangle_Body", "UMCircle_Body" }) Prefab(n);
        // UMQuaLac is the one prefab whose RSRegister is neither deletable nor scalable; the
        // fixed-piece test expects it to be hidden from the dustbin and to move when its edge is
        // dragged.
        var fixedOne = Prefab("UMQuaLac").gameObject.AddComponent<RSRegister>();
        fixedOne.deletable = fixedOne.scalable = false;
        AddLoadingPrefab();
        Make("Ads", null, typeof(ShowAdmob));
    }

    /// <summary>
    /// Emits one piece as JSON with rotation only about z, stored as the Euler quaternion's z and
    /// w; deg 90 gives z and w of about 0.7071, and deg 0 gives 0 and 1. Invariant formatting keeps
    /// the decimal point a dot in every culture, so the JSON stays parseable.
    /// </summary>
    static string P(string n, float x, float y, float sx = 1, float sy = 1, float deg = 0)
    {
        Quaternion q = Quaternion.Euler(0, 0, deg);
        return FormattableString.Invariant($"{{\"position\":{{\"x\":{x},\"y\":{y}}},\"scale\":{{\"x\":{sx},\"y\":{sy}}},\"rotation\":{{\"x\":0,\"y\":0,\"z\":{q.z},\"w\":{q.w}}},\"name\":\"{n}\"}}");
    }

    /// <summary>
    /// Wraps piece JSON in a level object; L(false) with no pieces yields an empty list with
    /// inWater false, which Play stores for unused slots.
    /// </summary>
    static string L(bool inWater, params string[] pieces) => $"{{\"list\":[{string.Join(",", pieces)}],\"inWater\":{(inWater ? "true" : "false")}}}";

    /// <summary>
    /// Vector2 arguments widen to Vector3 with z 0, and a distance under 0.01 passes.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, $"expected {expected}, got {actual}");

    /// <summary>
    /// The returned event carries no position of its own; the pointer is placed only through
    /// Input.mousePosition. One drag test calls this and discards the result, just to move the
    /// pointer.
    /// </summary>
    static PointerEventData At(Vector2 p)
    {
        Input.mousePosition = p;
        return new PointerEventData(EventSystem.current);
    }

    /// <summary>
    /// Runs a whole drag as one jump: initialise and begin at from, then a single drag and the end
    /// at to.
    /// </summary>
    static void Gesture(EventTrigger t, Vector2 from, Vector2 to)
    {
        t.OnInitializePotentialDrag(At(from));
        t.OnBeginDrag(At(from));
        t.OnDrag(At(to));
        t.OnEndDrag(At(to));
    }

    static Button Btn(string name, Transform parent, UnityAction call)
    {
        var b = Make<Button>(name, parent);
        b.onClick.AddListener(call);
        return b;
    }

    /// <summary>
    /// The rect's centre in world space, so the comparison does not depend on the pivot; t must be
    /// a RectTransform or the cast throws.
    /// </summary>
    static Vector3 Mid(Transform t)
    {
        var r = (RectTransform)t;
        return r.TransformPoint(r.rect.center);
    }

    /// <summary>
    /// Builds the editor scene; a saved level goes through saveLevel and a draft through
    /// savePreLevel under the same id, and either may be absent.
    /// </summary>
    void Editor(int id, string saved = null, string draft = null)
    {
        Items();
        UMSceneSwitch.currentID = id;
        if (saved != null) UMPref.saveLevel(id, saved);
        if (draft != null) UMPref.savePreLevel(id, draft);
        canvas = MakeCanvas();
        Transform c = canvas.transform;
        var f = Make("Frame", c);
        var dustbin = Make<Button>("Dustbin", f.transform);
        // Gives the hierarchy Frame/Scaler/Rotater/{Trunk, handle} plus Frame/Dustbin; the frame
        // tests look these up by path.
        var r = Make("Rotater", Make("Scaler", f.transform, typeof(Image)).transform);
        Make("Trunk", r.transform);
        Make("handle", r.transform);
        rs = f.AddComponent<RectangleScaler>();
        rs.borderSize = 10;
        rs.minimumSize = 20;
        dustbin.onClick.AddListener(rs.deleteSelectedObject);
        var p = Make("ItemPane", c, typeof(Animator));
        var items = Make("Items", p.transform);
        pane = p.AddComponent<ItemPane>();
        // The only item view in the pane spawns the first entry of ItemPane.items.
        Make<UMItemView>("Square", items.transform, typeof(Image)).prefab = ItemPane.items[0].prefab;
        water = Make<UMWater>("WaterToggle", c, typeof(Toggle));
        water.water = Make("Water", c).transform;
        guide = Make("Guide", c);
        guide.SetActive(false);
        guide.AddComponent<GuideController>();
        // The container is created inactive, and its initializer gets the guide before the
        // container is activated after UMEditorController exists. Unity does not call Awake or
        // OnEnable on components of an inactive object, so the initializer runs only once the
        // scene is complete.
        var b = Make("NewItemContainer", c);
        b.SetActive(false);
        b.AddComponent<UMEditorLevelInitializer>().guide = guide.transform;
        // The pane's destination is the same container the initializer fills, so new and loaded
        // pieces both end up in box.
        box = pane.destination = b.transform;
        editor = Make<UMEditorController>("Editor", c);
        b.SetActive(true);
        Frames(1);
    }

    /// <summary>
    /// A press and release at the same point on the frame's trigger, then one frame so the
    /// selection is shown.
    /// </summary>
    void Select(Vector2 at)
    {
        var frame = rs.GetComponent<EventTrigger>();
        frame.OnPointerDown(At(at));
        frame.OnPointerUp(At(at));
        Frames(1);
    }

    /// <summary>
    /// Builds the level-complete prefab with the paths AssertPanel reads: three star slots S0 to
    /// S2, each with an Image child, one Parameter row with Label and Param texts, and three
    /// buttons bound to the panel's handlers.
    /// </summary>
    static void LevelCompletePrefab()
    {
        var p = Make("LevelComplete");
        var bg = Make("Background", p.transform);
        var top = Make("Top", bg.transform);
        Make("Text", Make("Title", top.transform).transform, typeof(Text));
        var star = Make("Star", top.transform, typeof(AudioSource));
        for (int i = 0; i < 3; i++) Make("Image", Make("S" + i, star.transform).transform, typeof(Image));
        star.AddComponent<UMLevelComplete_StarController>();
        var row = Make("Row", Make("Parameter", bg.transform).transform);
        Make("Label", row.transform, typeof(Text));
        Make("Param", row.transform, typeof(Text));
        var panel = p.AddComponent<LevelCompleteController>();
        var buttons = Make("Button", bg.transform).transform;
        Btn("Next level Button", buttons, panel.nextLevelButton);
        Btn("Reset Button", buttons, panel.resetButton);
        Btn("Menu Button", buttons, panel.mainMenuButton);
        Make("Coater", p.transform, typeof(Image), typeof(BoxCollider2D));
        Resources.Add("LevelComplete", p);
    }

    /// <summary>
    /// Pairs a piece name with its Water/ version, so it must run after Play has registered those
    /// resources.
    /// </summary>
    static UMLevelInitializer.ReplaceObject Replace(string name) =>
        new UMLevelInitializer.ReplaceObject { objName = name, replacer = Resources.Load<Transform>("Water/" + name) };

    void Play(int id, int levels, bool official, string content)
    {
        Items();
        var sw = Piece("UMSquare");
        // The water square weighs 5 against 1 for the plain UMSquare. With a 2 by 3 scale the
        // build test expects 30 in water and 6 out of it, so mass grows with the area.
        sw.GetComponent<Rigidbody2D>().mass = 5;
        Resources.Add("Water/UMSquare", sw);
        // The water Hunter gets no ExplodeWhileMoveOut, unlike the Hunter placed in the level; the
        // build test checks that this component is missing when inWater is true.
        var hw = Piece("Hunter", 50);
        hw.tag = "Hunter";
        Resources.Add("Water/Hunter", hw);
        Resources.Add("WaterArea", Make("WaterArea"));
        var counter = Make("NumberCounter");
        Make("Text", counter.transform, typeof(Text));
        counter.AddComponent<LevelCompleteCounter>();
        Resources.Add("NumberCounter", counter);
        Resources.Add("BallExplode", Make("BallExplode", null, typeof(ParticleSystem)));
        LevelCompletePrefab();
        // Slots 0 to levels-1 are filled. An official run stores content in every slot; otherwise
        // each slot gets an empty level and content goes in as the draft for id.
        for (int i = 0; i < levels; i++) UMPref.saveLevel(i, official ? content : L(false));
        if (!official) UMPref.savePreLevel(id, content);
        UMSceneSwitch.currentID = id;
        UMLevelInitializer.useOffical = official;
        SceneManager.SetStartScene("UMSimulation");
        canvas = MakeCanvas();
        var game = Make("Game", canvas.transform, typeof(GameCaller), typeof(LinePhysics2D), typeof(UMSimulationComplete), typeof(UMSimulationStatic));
        sim = game.GetComponent<UMSimulationStatic>();
        lines = game.GetComponent<LinePhysics2D>();
        var sc = game.GetComponent<UMSimulationComplete>();
        (sc.onNextLevel = new UnityEvent()).AddListener(sim.nextLevelClicked);
        (sc.onResetButton = new UnityEvent()).AddListener(sim.resetButtonClicked);
        (sc.onMainMenu = new UnityEvent()).AddListener(sim.exitButtonClicked);
        // The GameCaller events are wired with a lambda that ignores the float argument and calls
        // the sim handler.
        game.GetComponent<GameCaller>().gameComplete.AddListener(d => sim.gameCompleted());
        game.GetComponent<GameCaller>().gameOver.AddListener(d => sim.gameOver());
        var lv = Make("Level", canvas.transform);
        // Level stays inactive until its initializer has its replacers and water area, then is
        // activated and given one frame to build.
        lv.SetActive(false);
        var hunter = Piece("Hunter", 50, lv.transform);
        hunter.tag = "Hunter";
        hunter.AddComponent<ExplodeWhileMoveOut>();
        var goal = Make("Goal", lv.transform, typeof(Animator));
        var area = goal.AddComponent<BoxCollider2D>();
        area.isTrigger = true;
        area.size = new Vector2(300, 300);
        goal.AddComponent<UMGoal>().huntersTag = new[] { "Hunter" };
        var init = lv.AddComponent<UMLevelInitializer>();
        init.waterReplacers = new[] { Replace("UMSquare"), Replace("Hunter") };
        init.water = (RectTransform)Resources.Load<Transform>("WaterArea");
        level = lv.transform;
        lv.SetActive(true);
        Frames(1);
    }

    /// <summary>
    /// The newest direct canvas child named LevelComplete(Clone); null until a panel has been
    /// spawned.
    /// </summary>
    Transform ShownPanel() => canvas.transform.Cast<Transform>().LastOrDefault(t => t.name == "LevelComplete(Clone)");

    static void AssertPanel(Transform p, string title, int stars, bool next, int lineCount)
    {
        Assert.Equal(title, p.Find("Background/Top/Title/Text").GetComponent<Text>().text);
        // A star counts as lit when the Image on the first child of its slot is enabled.
        Assert.Equal(stars, p.Find("Background/Top/Star").Cast<Transform>().Count(s => s.GetChild(0).GetComponent<Image>().enabled));
        // The next-level button is expected to be gone, not disabled, when there is no next level.
        Assert.Equal(next, p.Find("Background/Button/Next level Button") != null);
        Transform row = p.Find("Background/Parameter").GetChild(0);
        Assert.Equal("LINES " + lineCount, row.Find("Label").GetComponent<Text>().text + " " + row.Find("Param").GetComponent<Text>().text);
    }

    /// <summary>
    /// Stores the levels, marks last as last played and builds a 1920-wide panel with one 640-wide
    /// LevelLayout template and left and right arrows; the controller pages slots at perPage per
    /// layout.
    /// </summary>
    Transform List(int levels, int last, int perPage)
    {
        for (int i = 0; i < levels; i++) UMPref.saveLevel(i, L(false));
        UMPref.setLastPlayLevel(last);
        AddLoadingPrefab();
        Make("Ads", null, typeof(ShowAdmob));
        var p = Make("Panel", MakeCanvas().transform, typeof(ScrollRect));
        ((RectTransform)p.transform).sizeDelta = new Vector2(1920, 400);
        var lv = Make("Levels", p.transform, typeof(HorizontalLayoutGroup));
        p.GetComponent<ScrollRect>().content = (RectTransform)lv.transform;
        Make("ClampLeft", lv.transform);
        var lay = Make("LevelLayout", lv.transform);
        ((RectTransform)lay.transform).sizeDelta = new Vector2(640, 400);
        Make("Text", Make("Button", Make("Frame", lay.transform).transform, typeof(Button)).transform, typeof(Text));
        Make("Button", Make("CreateNew", lay.transform).transform, typeof(Button));
        Make("ClampRight", lv.transform);
        var nav = Make("Button", p.transform);
        Make("Left", nav.transform);
        Make("Right", nav.transform);
        p.AddComponent<UMLevelsPanelController>().itemPerLayout = perPage;
        Frames(1);
        return p.transform;
    }

    static Transform[] Pages(Transform panel) => panel.Find("Levels").Cast<Transform>().Where(t => t.name.StartsWith("LevelLayout")).ToArray();

    // Level list.

    [Theory]
    [InlineData(2, 2, 2, "Level 1,Level 2|CreateNew", true)]
    [InlineData(2, 3, 0, "Level 1,Level 2,CreateNew", false)]
    [InlineData(4, 2, 1, "Level 1,Level 2|Level 3,Level 4|CreateNew", true)]
    public void ListHasASlotPerLevelAndCreateNewPagedAndCentredOnTheLastPlayed(int levels, int perPage, int last, string pages, bool arrows)
    {
        Transform panel = List(levels, last, perPage);
        Transform[] layouts = Pages(panel);
        // Slots are flattened page by page; for example 4 levels at 2 per page give "Level 1,Level
        // 2|Level 3,Level 4|CreateNew", and CreateNew always follows the last level.
        Assert.Equal(pages, string.Join("|", layouts.Select(l => string.Join(",", l.Cast<Transform>().Select(s => s.name)))));
        Assert.All(layouts, l => Assert.Equal(960, ((RectTransform)l).rect.width));
        // The slot name's suffix after "Level " must match its button text, so "Level 2" shows
        // "2".
        foreach (Transform slot in layouts.SelectMany(l => l.Cast<Transform>()).Where(s => s.name.StartsWith("Level ")))
            Assert.Equal(slot.name.Substring(6), slot.Find("Button/Text").GetComponent<Text>().text);
        Assert.Equal(arrows, panel.Find("Button/Left").gameObject.activeSelf);
        Assert.Equal(arrows, panel.Find("Button/Right").gameObject.activeSelf);
        // Spreads the pages to x 200, 500, 800 and resizes the played slot; the assertion then
        // requires the panel centre to match the centre of that slot's page to two decimals.
        for (int i = 0; i < layouts.Length; i++) ((RectTransform)layouts[i]).anchoredPosition = new Vector2(300 * i + 200, 0);
        // last indexes the flattened slots, so last 1 with 2 per page picks Level 2 on the first
        // page.
        Transform played = layouts.SelectMany(l => l.Cast<Transform>()).ElementAt(last);
        ((RectTransform)played).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 120);
        Assert.Equal(Mid(panel).x, Mid(played.parent).x, 2);
    }

    [Theory]
    [InlineData(1, "UMSimulation")]
    [InlineData(2, "UMEditor")]
    public void ListSlotOpensItsSavedLevelOrTheEditorForANewOne(int slot, string scene)
    {
        // Cleared first so that the final assertion shows the click itself set the flag.
        UMLevelInitializer.useOffical = false;
        Transform panel = List(2, 0, 2);
        // With 2 levels at 2 per page the flattened slots are Level 1, Level 2, CreateNew, so slot
        // 1 opens a stored level and slot 2 opens the editor.
        Pages(panel).SelectMany(l => l.Cast<Transform>()).ElementAt(slot).GetComponentInChildren<Button>().onClick.Invoke();
        Frames(1);
        Assert.Equal(scene, ActiveScene);
        Assert.Equal(slot, UMSceneSwitch.currentID);
        Assert.Equal(slot, UMPref.getLastPlayLevel());
        Assert.Equal(scene == "UMSimulation", UMLevelInitializer.useOffical);
    }

    // Editor.

    [Theory]
    [InlineData(true, true, "UMSquare,UMTriangle", false)]
    [InlineData(true, false, "UMCircle", true)]
    [InlineData(false, false, "", false)]
    public void EditorBuildsTheDraftElseTheSavedLevelElseShowsTheGuide(bool saved, bool draft, string built, bool inWater)
    {
        // Draft wins over saved: with both present only the draft's square and triangle are built,
        // with only the saved level the circle and its water flag, and with neither the guide and
        // pane are shown.
        Editor(0, saved ? L(true, P("UMCircle", 5, 6)) : null, draft ? L(false, P("UMSquare", 0, 0), P("UMTriangle", 200, 0)) : null);
        Assert.Equal(built, string.Join(",", box.Cast<Transform>().Select(t => t.name)));
        Assert.All(box.Cast<Transform>(), t =>
        {
            Assert.Contains(t.GetComponent<RSRegister>(), rs.underControllables);
            Assert.Equal(RigidbodyType2D.Static, t.GetComponent<Rigidbody2D>().bodyType);
        });
        Assert.Equal(built == "", guide.activeSelf);
        Assert.Equal(built == "", pane.GetComponent<Animator>().GetBool("show"));
        Assert.Equal(inWater, water.GetComponent<Toggle>().isOn);
        Assert.Equal(inWater, water.water.gameObject.activeSelf);
        // Flipping the toggle must show or hide the water object straight away, with no frame in
        // between.
        water.GetComponent<Toggle>().isOn = !inWater;
        Assert.Equal(!inWater, water.water.gameObject.activeSelf);
    }

    [Fact]
    public void PressingAnItemDragsANewPieceThatIsSelectedAndPushedApartOnRelease()
    {
        Editor(0, L(false, P("UMSquare", 0, 0)));
        pane.show();
        var view = pane.GetComponentInChildren<UMItemView>();
        Input.SetMouseButton(0, true);
        // Held mouse button plus pointer down starts the drag; the new piece becomes box's second
        // child, after the loaded square.
        view.GetComponent<EventTrigger>().OnPointerDown(At(new Vector2(300, -200)));
        Assert.False(pane.GetComponent<Animator>().GetBool("show"));
        Transform piece = box.GetChild(1);
        Assert.Equal(RigidbodyType2D.Static, piece.GetComponent<Rigidbody2D>().bodyType);
        Frames(1);
        Assert.Equal(canvas.transform, piece.parent);
        // The dragged piece sits 100 units above the pointer, so (300, -200) gives (300, -100),
        // and later (40, -90) gives (40, 10).
        Near(new Vector3(300, -100), piece.position);
        Assert.False(view.GetComponent<Image>().enabled);
        At(new Vector2(40, -90));
        Frames(1);
        Near(new Vector3(40, 10), piece.position);
        Input.SetMouseButton(0, false);
        Frames(1);
        Assert.Equal(box, piece.parent);
        Assert.True(view.GetComponent<Image>().enabled);
        Assert.Equal(piece.GetComponent<RSRegister>(), rs.underControl);
        Assert.True(rs.scaler.gameObject.activeSelf);
        // After release the overlapping piece is pushed off the square at the origin. Both
        // colliders are 100 wide, so its x ends at 100, edge to edge.
        Seconds(2);
        Assert.Null(piece.GetComponent<ColliderArrangment>());
        Near(new Vector3(100, 10), piece.position);
        Near(piece.position, Mid(rs.scaler.transform));
        // The frame is the 100-unit piece plus borderSize 10 on each side: 120 by 120.
        Near(new Vector2(120, 120), rs.scaler.rectTransform.rect.size);
    }

    [Fact]
    public void FrameMovesResizesRotatesAndDeletesTheSelectedPiece()
    {
        Editor(0, L(false, P("UMSquare", 0, 0)));
        Transform piece = box.GetChild(0);
        Select(Vector2.zero);
        Assert.Equal(piece.GetComponent<RSRegister>(), rs.underControl);
        var frame = rs.scaler.GetComponent<EventTrigger>();
        // A drag inside the piece moves it by the drag vector, here from the origin to (50, 20).
        Gesture(frame, Vector2.zero, new Vector2(50, 20));
        Near(new Vector3(50, 20), piece.position);
        // Starting at x 105 hits the right border (piece edge 100, border to 110); dragging 30
        // widens it from 100 to 130 with the left edge fixed at 0, so scale 1.3 and centre 65.
        Gesture(frame, new Vector2(105, 20), new Vector2(135, 20));
        Near(new Vector3(1.3f, 1, 1), piece.localScale);
        Near(new Vector3(65, 20), piece.position);
        // Dragging far past the left edge clamps the width at minimumSize 20, so scale 0.2 and
        // centre 10.
        Gesture(frame, new Vector2(135, 20), new Vector2(-500, 20));
        Near(new Vector3(0.2f, 1, 1), piece.localScale);
        Near(new Vector3(10, 20), piece.position);
        // The handle moves from 100 right of the centre (10, 20) to 100 above it, a 90 degree turn
        // about the centre, which stays put.
        Gesture(rs.transform.Find("Scaler/Rotater/handle").GetComponent<EventTrigger>(), new Vector2(110, 20), new Vector2(10, 120));
        Assert.Equal(90, piece.eulerAngles.z, 2);
        Near(new Vector3(10, 20), piece.position);
        Frames(1);
        Near(new Vector3(10, 20), Mid(rs.scaler.transform));
        Button dustbin = rs.transform.Find("Dustbin").GetComponent<Button>();
        Assert.True(dustbin.gameObject.activeSelf);
        dustbin.onClick.Invoke();
        Frames(1);
        // Unity's overloaded equality makes a destroyed object compare equal to null.
        Assert.True(piece == null);
        Assert.Empty(rs.underControllables);
        Assert.False(rs.scaler.gameObject.activeSelf);
    }

    [Fact]
    public void AFixedPieceIsMovedByItsEdgesAndNotDeleted()
    {
        Editor(0, L(false, P("UMQuaLac", 0, 0)));
        Transform piece = box.GetChild(0);
        Select(Vector2.zero);
        Assert.False(rs.transform.Find("Dustbin").gameObject.activeSelf);
        // x 55 is in the fixed piece's border (edge 50, border to 60); because it cannot scale,
        // the 30-unit drag moves it to x 30 with scale 1.
        Gesture(rs.scaler.GetComponent<EventTrigger>(), new Vector2(55, 0), new Vector2(85, 0));
        Near(new Vector3(30, 0), piece.position);
        Near(Vector3.one, piece.localScale);
        rs.deleteSelectedObject();
        Frames(1);
        Assert.True(piece != null);
    }

    [Theory]
    [InlineData("save", false, "UMSimulation")]
    [InlineData("test", true, "UMSimulation")]
    [InlineData("reset", true, "UMEditor")]
    [InlineData("close", true, "UMSimulation")]
    [InlineData("close", false, "UMLevelSelect")]
    public void EditorButtonsStoreTheLevelAndSwitchSceneOnce(string button, bool existing, string scene)
    {
        // Existing puts "saved" in slot 1 and the editor edits slot 1; otherwise slot 0 is filled
        // and slot 1 starts empty.
        UMPref.saveLevel(existing ? 1 : 0, "saved");
        Editor(1, null, L(true, P("UMSquare", 5, 6)));
        string draft = UMPref.loadLevelPreContent(1);
        ((RectTransform)box.GetChild(0)).anchoredPosition = new Vector2(70, 80);
        Action press = button switch { "save" => editor.save, "test" => editor.test, "reset" => editor.reset, _ => editor.close };
        press();
        (button == "save" ? (Action)editor.reset : editor.save)();
        Frames(1);
        // Any text holding the moved position and inWater true maps to "edited", so the assertions
        // need not match exact JSON.
        Func<string, string> edited = s => s.Contains("{\"x\":70,\"y\":80}") && s.Contains("\"inWater\":true") ? "edited" : s;
        Assert.Equal(scene, ActiveScene);
        Assert.Equal(1, UMSceneSwitch.currentID);
        // Only save writes the level; otherwise slot 1 keeps "saved" or stays empty. Test writes
        // the draft, close on an existing level keeps it, and the other cases leave it empty.
        Assert.Equal(button == "save" ? "edited" : existing ? "saved" : "", edited(UMPref.loadLevelContent(1)));
        Assert.Equal(button == "test" ? "edited" : button == "close" && existing ? draft : "", edited(UMPref.loadLevelPreContent(1)));
        Assert.Equal(button == "save" || existing ? 2 : 1, UMPref.numberOfLevel());
        Assert.Equal(button != "test", UMLevelInitializer.useOffical);
    }

    // Play.

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, true)]
    [InlineData(false, false)]
    public void LevelIsBuiltFromItsTextWithWaterReplacers(bool inWater, bool official)
    {
        Play(1, 2, official, L(inWater, P("UMSquare", 10, 20, 2, 3, 90), P("Hunter", -100, 50)));
        Transform square = level.Find("UMSquare"), hunter = level.Find("Hunter");
        Near(new Vector2(10, 20), ((RectTransform)square).anchoredPosition);
        Near(new Vector2(2, 3), square.localScale);
        Assert.Equal(90, square.localEulerAngles.z, 2);
        // Scale 2 by 3 times mass 5 for the water replacer gives 30, and times mass 1 gives 6.
        Assert.Equal(inWater ? 30 : 6, square.GetComponent<Rigidbody2D>().mass, 3);
        Near(new Vector2(-100, 50), ((RectTransform)hunter).anchoredPosition);
        Assert.Equal(inWater, hunter.GetComponent<ExplodeWhileMoveOut>() == null);
        Assert.Equal(inWater, level.Find("WaterArea(Clone)") != null);
    }

    [Theory]
    [InlineData(2, 3, 0, 3, true)]
    [InlineData(4, 3, 1, 2, true)]
    [InlineData(6, 3, 2, 1, false)]
    [InlineData(7, 3, 0, 0, true)]
    public void HunterInsideTheGoalWinsWithStarsByLineCount(int lineCount, int levels, int id, int stars, bool next)
    {
        Play(id, levels, true, L(false, P("Hunter", 0, 0), P("Goal", 0, 0)));
        lines.lineCount = lineCount;
        Transform goal = level.Find("Goal");
        // Calls the goal's trigger handler directly through SendMessage instead of relying on
        // physics contacts.
        goal.SendMessage("OnTriggerEnter2D", level.Find("Hunter").GetComponent<Collider2D>());
        Assert.True(goal.GetComponent<Animator>().GetBool("Goaled"));
        // The panel must not be shown 2.5 seconds after the goal, but must be shown one second
        // later.
        Seconds(2.5f);
        Assert.Null(ShownPanel());
        Seconds(1);
        AssertPanel(ShownPanel(), "LEVEL COMPLETE", stars, next, lineCount);
    }

    [Fact]
    public void LevelNotSavedYetBuildsNothingAndAddsNoWater()
    {
        // Id 3 is past the 2 stored levels, so only the level's own Hunter and Goal remain and no
        // water area is added, even with inWater true.
        Play(3, 2, true, L(true, P("UMSquare", 0, 0)));
        Assert.Equal(new[] { "Hunter", "Goal" }, level.Cast<Transform>().Select(t => t.name));
    }

    [Fact]
    public void HunterMovingOutLosesWithTheLossPanel()
    {
        Play(0, 3, true, L(false, P("Hunter", 0, 0)));
        lines.lineCount = 1;
        // Moving the hunter far below the view must bring up the failed panel within three frames,
        // with no stars and no next button.
        level.Find("Hunter").position = new Vector3(0, -2000);
        Frames(3);
        AssertPanel(ShownPanel(), "LEVEL FAILED", 0, false, 1);
    }

    [Theory]
    [InlineData("Next level Button", true, "UMSimulation", 1)]
    [InlineData("Reset Button", true, "UMSimulation", 0)]
    [InlineData("Menu Button", true, "UMLevelSelect", 0)]
    [InlineData("Menu Button", false, "UMEditor", 0)]
    public void PanelButtonsGoThroughTheUserMadeEvents(string button, bool official, string scene, int id)
    {
        Play(0, 3, official, L(false));
        UnityEngine.Object.FindObjectOfType<GameCaller>().gameComplete.Invoke(0f);
        Frames(3);
        string loaded = null;
        // Subscribed after the panel appears, so only loads started by the button are recorded.
        SceneManager.sceneLoaded += (s, m) => loaded = s.name;
        ShownPanel().Find("Background/Button/" + button).GetComponent<Button>().onClick.Invoke();
        (button == "Next level Button" ? (Action)sim.exitButtonClicked : sim.nextLevelClicked)();
        Frames(1);
        Assert.Equal(scene, loaded);
        Assert.Equal(id, UMSceneSwitch.currentID);
    }

    // Share.

    [Fact]
    public void ShareButtonCapturesThePreviewAndSharesTheScreenshot()
    {
        Make<NativeShare>("NativeShare");
        canvas = MakeCanvas();
        var ask = Make("ShareAsk");
        Make("Image", Make("Image", Make("Board", ask.transform).transform).transform, typeof(Image), typeof(AspectRatioFitter));
        var prefab = ask.AddComponent<UMShareAsk>();
        Resources.Add("ShareAsk", ask);
        var button = Make<UMShareButton>("Share", canvas.transform, typeof(Image));
        button.shareAskPanelPrefab = prefab;
        var probe = button.gameObject.AddComponent<Probe>();
        string file = Path.Combine(Application.persistentDataPath, GlobalFunction.screenShootName);
        // Deleting the file first means its existence later shows a fresh screenshot.
        if (File.Exists(file)) File.Delete(file);
        Frames(2);
        // The button image was hidden at the first LateUpdate and is enabled again by the second
        // frame.
        Assert.False(probe.first);
        Assert.True(button.GetComponent<Image>().enabled);
        Assert.True(File.Exists(file));
        UMShareAsk panel = canvas.GetComponentInChildren<UMShareAsk>(true);
        Assert.False(panel.gameObject.activeSelf);
        Image preview = panel.transform.Find("Board/Image/Image").GetComponent<Image>();
        Assert.NotNull(preview.sprite);
        // The preview's aspect ratio is expected to be 1280 to 720, about 1.778.
        Assert.Equal(1280f / 720, preview.GetComponent<AspectRatioFitter>().aspectRatio, 3);
        button.buttonClicked();
        Assert.True(panel.gameObject.activeSelf);
        panel.shareClicked();
        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal(file, Path.GetFullPath(NativeShare.LastShare.FilePath));
    }
}
