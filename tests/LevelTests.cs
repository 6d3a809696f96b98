/*
 * Exercises level, character, goal, collider-callback and control components by building each
 * scene in code and driving it through the test engine loop. Input, elapsed time and SendMessage
 * collision or trigger calls go in; the level-complete panel, saved prefs, physics values or
 * component fields come out. Scene and Level assemble the shared layout, and Map3 and Map2 extend
 * Scene. Any test that reads canvas, upper, label, state, lines or caller must call one of them
 * first. Summary turns every shown panel into one string, so a single assertion covers title,
 * stars, parameter rows and the Next button. Contacts are sent by SendMessage rather than found by
 * overlap, so contact order is exactly call order.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using St = CharacterInterface.CharacterStatus;
using Fx = GameController.GameAffectStatus;

/// <summary>
/// xUnit creates a new instance for each test, so the fields below start unset in every test and
/// never carry over between tests.
/// </summary>
public class LevelTests : GameTest
{
    /// <summary>
    /// Set by Scene, Level, Map3 or Map2. They stay null in tests that only call MakeCanvas, so
    /// those tests must not use helpers that read them.
    /// </summary>
    Canvas canvas;
    Transform upper;
    GameObject label;
    Map4_GameStateController state;
    LinePhysics2D lines;
    GameCaller caller;

    /// <summary>
    /// Adds the component while the object is inactive, so values set in the callback are in place
    /// before its activation callbacks run, as with values saved in the editor. The object's
    /// earlier active state is restored afterwards, so an object that was inactive stays inactive.
    /// </summary>
    static T Build<T>(GameObject go, Action<T> set) where T : Component
    {
        bool on = go.activeSelf;
        go.SetActive(false);
        T c = go.AddComponent<T>();
        set(c);
        go.SetActive(on);
        return c;
    }

    /// <summary>
    /// BoxCollider2D is listed first and the extra types follow it, so the box exists before any
    /// added component wakes. For example, Box("Goal", canvas, "Goal", 0, -100, 10) gives a 10×10
    /// tagged square at local (0, -100).
    /// </summary>
    static Collider2D Box(string name, Transform parent, string tag, float x, float y, float size, params Type[] more)
    {
        GameObject go = Make(name, parent, new[] { typeof(BoxCollider2D) }.Concat(more).ToArray());
        go.tag = tag;
        go.transform.localPosition = new Vector3(x, y);
        var box = go.GetComponent<BoxCollider2D>();
        box.size = new Vector2(size, size);
        return box;
    }

    /// <summary>
    /// Builds the hierarchy that LevelCompleteController and Summary reach by path. Star holds
    /// three S children, each with an Image counted as a star. Parameter holds a Row with Label and
    /// Param texts. The three buttons are wired to the controller's handlers in code, since no
    /// saved listeners exist here.
    /// </summary>
    static GameObject Panel()
    {
        GameObject p = Make("LevelComplete", null, typeof(LevelCompleteController));
        var ctl = p.GetComponent<LevelCompleteController>();
        Transform bg = Make("Background", p.transform).transform, top = Make("Top", bg).transform, btn = Make("Button", bg).transform;
        Make("Coater", p.transform, typeof(BoxCollider2D));
        Make("Text", Make("Title", top).transform, typeof(Text));
        Transform star = Make("Star", top, typeof(AudioSource), typeof(UMLevelComplete_StarController)).transform;
        for (int i = 0; i < 3; i++) Make("I", Make("S" + i, star).transform, typeof(Image));
        Make<Button>("Next level Button", btn).onClick.AddListener(ctl.nextLevelButton);
        Make<Button>("Replay Button", btn).onClick.AddListener(ctl.resetButton);
        Make<Button>("Menu Button", btn).onClick.AddListener(ctl.mainMenuButton);
        Transform row = Make("Row", Make("Parameter", bg).transform).transform;
        Make("Label", row, typeof(Text));
        Make("Param", row, typeof(Text));
        return p;
    }

    /// <summary>
    /// Find returns null for a missing path, so a wrong path fails with a null reference here
    /// instead of returning empty text.
    /// </summary>
    static string Txt(Transform t, string path) => t.Find(path).GetComponent<Text>().text;

    /// <summary>Each shown panel as title|stars|rows|has next button.</summary>
    static string Summary() => string.Join(";", Object.FindObjectsOfType<LevelCompleteController>().Select(c =>
    {
        Transform t = c.transform;
        // Reads every child of Parameter as Label=Param, so the rows come out in child order, for
        // example LINES=2,Collected Coin=60,Total Coin=210.
        string rows = string.Join(",", t.Find("Background/Parameter").Cast<Transform>().Select(r => Txt(r, "Label") + "=" + Txt(r, "Param")));
        // Counts only enabled Images under Star. Star itself has no Image, so the count runs from
        // 0 to 3.
        int stars = t.Find("Background/Top/Star").GetComponentsInChildren<Image>().Count(i => i.enabled);
        // The last field is False once the Next level button is gone from the panel. When no panel
        // is found, Summary returns an empty string.
        return Txt(t, "Background/Top/Title/Text") + "|" + stars + "|" + rows + "|" + (t.Find("Background/Button/Next level Button") != null);
    }));

    /// <summary>
    /// The global map and level ids are set before any component is built, so everything built
    /// afterwards sees them. With panelAsset false, the caller registers the panel itself and keeps
    /// a reference to it.
    /// </summary>
    void Scene(int map, int level, bool panelAsset = true)
    {
        GameGlobalEnviroment.mapID = map;
        GameGlobalEnviroment.levelID = level;
        if (panelAsset) Resources.Add("LevelComplete", Panel());
        canvas = MakeCanvas();
        Make("CoinManager", canvas.transform, typeof(Text), typeof(CoinController));
        // Upper draws above the main canvas (sorting order 1) and holds the counter. Its Label
        // child's active state is how the tests see whether the countdown is showing.
        upper = MakeCanvas("Upper", 1).transform;
        GameObject counter = Make("LevelCompleteCounter", upper);
        label = Make("Label", counter.transform, typeof(Text));
        // Added after the Label child exists, so the counter finds its child when it wakes.
        counter.AddComponent<LevelCompleteCounter>();
    }

    /// <summary>
    /// Always uses map 1. GameController is later read from the state controller's object, and
    /// GameCaller forwards both of its events to the state controller.
    /// </summary>
    void Level(int level = 0)
    {
        Scene(1, level);
        lines = Make<LinePhysics2D>("Lines", canvas.transform);
        state = Build<Map4_GameStateController>(new GameObject("Level"), s => s.upperCanvas = (RectTransform)upper);
        caller = state.gameObject.AddComponent<GameCaller>();
        caller.gameComplete.AddListener(state.gameComplete);
        caller.gameOver.AddListener(state.gameOver);
        // Set to 1 so game time advances; several tests set it to 0 on purpose.
        Time.timeScale = 1;
    }

    /// <summary>
    /// One drag: press at (-300, y), move by length, release, one frame per step, so each stroke
    /// costs three frames.
    /// </summary>
    static void Stroke(float y, float length = 100)
    {
        Input.mousePosition = new Vector3(-300, y);
        Input.SetMouseButton(0, true);
        Frames();
        Input.mousePosition = new Vector3(-300 + length, y);
        Frames();
        Input.SetMouseButton(0, false);
        Frames();
    }

    /// <summary>
    /// Scene-loading buttons need both the ad component and the Loading overlay prefab.
    /// </summary>
    static void Ads()
    {
        new GameObject("Ads").AddComponent<ShowAdmob>();
        AddLoadingPrefab();
    }

    /// <summary>
    /// A 1×1 collider tagged Hunter, with a Rigidbody2D so tests can set its velocity.
    /// </summary>
    GameObject Hunter(float y) => Box("Hunter", canvas.transform, "Hunter", 0, y, 1, typeof(Rigidbody2D)).gameObject;

    /// <summary>
    /// Stars saved are the larger of the seeded best and the stars earned: best 1 and earned 2
    /// saves 2, best 3 and earned 0 keeps 3. Collected coins go 60, 20, 20 and 0 for 3, 2, 1 and 0
    /// stars, added to the starting 150. Level 105 expects no Next button.
    /// </summary>
    [Theory]
    [InlineData(2, -1, 105, "LEVEL COMPLETE|3|LINES=2,Collected Coin=60,Total Coin=210|False", 3)]
    [InlineData(4, 1, 0, "LEVEL COMPLETE|2|LINES=4,Collected Coin=20,Total Coin=170|True", 2)]
    [InlineData(6, 0, 0, "LEVEL COMPLETE|1|LINES=6,Collected Coin=20,Total Coin=170|True", 1)]
    [InlineData(7, 3, 0, "LEVEL COMPLETE|0|LINES=7,Collected Coin=0,Total Coin=150|True", 3)]
    public void LineLevelIsWonWhenHunterRestsInGoalAndScoredByLines(int strokes, int best, int level, string panel, int saved)
    {
        // A best of -1 means no seeded record. The seed is written before the level is built so
        // the level reads it.
        if (best >= 0) GamePref.addStar(1, level, best);
        Resources.Add("StarExplode", Make("StarExplode", null, typeof(ParticleSystem)));
        Level(level);
        GameObject g = Make("Goal", canvas.transform, typeof(BoxCollider2D), typeof(Animator));
        Make("OwningArea", g.transform, typeof(BoxCollider2D));
        Build<Map4_TriggerGoalConroller>(g, c => c.hunterTags = new[] { "Hunter" });
        GameObject hunter = Hunter(50);
        GameObject wall = Make("Wall", canvas.transform, typeof(Image), typeof(WallGoalAnimateAtGameComplete));
        GameObject star = Make("Star", canvas.transform, typeof(ParticleAtGameComplete));
        // A 5-unit stroke that the line count assertion expects not to produce a line.
        Stroke(0, 5);
        for (int i = 0; i < strokes; i++) Stroke(i * 20);
        // Each counted stroke must leave exactly one Rigidbody2D and one BoxCollider2D under the
        // line drawer.
        Assert.Equal(strokes, lines.lineCount);
        Assert.Equal(strokes, lines.GetComponentsInChildren<Rigidbody2D>().Length);
        Assert.Equal(strokes, lines.GetComponentsInChildren<BoxCollider2D>().Length);

        // While the hunter still moves at 50, the goal animates after one second but the countdown
        // stays hidden.
        hunter.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -50);
        g.SendMessage("OnTriggerEnter2D", hunter.GetComponent<Collider2D>());
        Seconds(1);
        Assert.True(g.GetComponent<Animator>().GetBool("Goaled"));
        Assert.False(label.activeSelf);
        // Once the speed drops to 1, the countdown shows within half a second and the panel
        // appears 2.7 seconds later.
        hunter.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 1);
        Seconds(0.5f);
        Assert.True(label.activeSelf);
        Assert.Equal("", Summary());
        Seconds(2.7f);
        Assert.Equal(panel, Summary());
        Assert.Equal(saved, GamePref.getStarPerLevel(1, level));
        // On completion, the wall image turns red and the star particle plays.
        Assert.Equal(new Color(1, 0, 0, 1), wall.GetComponent<Image>().color);
        Assert.True(star.GetComponentInChildren<ParticleSystem>().isPlaying);
    }

    /// <summary>
    /// The solid goal counts the hunter from its first collision. A repeated enter or a collision
    /// exit keeps it owned; only leaving the OwningArea trigger releases it.
    /// </summary>
    [Fact]
    public void SolidGoalHoldsHunterFromFirstContactUntilItLeavesOwningArea()
    {
        Level();
        GameObject g = Make("Goal", canvas.transform, typeof(BoxCollider2D));
        GameObject area = Make("OwningArea", g.transform, typeof(BoxCollider2D));
        var goal = Build<Map4_SolidGoalController>(g, c => c.hunterTags = new[] { "Hunter" });
        Collider2D hunter = Hunter(50).GetComponent<Collider2D>(), rock = Box("Rock", canvas.transform, "Rock", 0, 0, 1);
        var game = state.GetComponent<GameController>();
        Frames();
        // A Rock has no hunter tag, so its collision leaves completion unavailable.
        g.SendMessage("OnCollisionEnter2D", new Collision2D(rock));
        Frames();
        Assert.Equal(Fx.no, game.isAvailableForGameComplete());
        // Two enters and one exit must still leave the hunter owned, giving Fx.count and a visible
        // countdown.
        g.SendMessage("OnCollisionEnter2D", new Collision2D(hunter));
        g.SendMessage("OnCollisionEnter2D", new Collision2D(hunter));
        g.SendMessage("OnCollisionExit2D", new Collision2D(hunter));
        Frames(2);
        Assert.Equal(Fx.count, game.isAvailableForGameComplete());
        Assert.True(label.activeSelf);
        area.SendMessage("OnTriggerExit2D", hunter);
        Frames(2);
        Assert.Empty(goal.getOwnedObject());
        Assert.Equal(Fx.no, game.isAvailableForGameComplete());
        Assert.False(label.activeSelf);
    }

    /// <summary>
    /// The canvas is 720 high, so its edges are at y = ±360. At -360 the ball has not left the
    /// canvas; at -400 it has. The loss appears after 1.4 seconds and before 1.7 seconds out of
    /// bounds, unless an IgnoreGameOver object exists.
    /// </summary>
    [Theory]
    [InlineData(typeof(ConditionFallout), false, true)]
    [InlineData(typeof(ConditionFallout), true, false)]
    [InlineData(typeof(ExplodeWhileMoveOut), false, true)]
    public void LineLevelIsLostWhenAnObjectLeavesTheCanvas(Type rule, bool ignore, bool lost)
    {
        Resources.Add("BallExplode", Make("BallExplode", null, typeof(ParticleSystem)));
        Level();
        if (ignore) Make("Ignore", null, typeof(IgnoreGameOver));
        GameObject ball = Make("Ball", canvas.transform, typeof(CircleCollider2D), rule);
        Stroke(0);
        ball.transform.localPosition = new Vector3(0, -360);
        Seconds(2);
        Assert.Equal("", Summary());
        ball.transform.localPosition = new Vector3(0, -400);
        Seconds(1.4f);
        Assert.Equal("", Summary());
        Seconds(0.3f);
        Assert.Equal(lost ? "LEVEL FAILED|0|LINES=1,Collected Coin=0,Total Coin=150|False" : "", Summary());
        // Only ExplodeWhileMoveOut is expected to play a particle, and it plays where the ball
        // left, at y = -400.
        Assert.Equal(rule == typeof(ExplodeWhileMoveOut), Object.FindObjectsOfType<ParticleSystem>().Any(p => p.isPlaying && p.transform.position.y == -400));
    }

    /// <summary>
    /// Each call passes 1.5. With a 2-second wait before the loss, the win is no longer pending and
    /// its 3-star panel stands. Without the wait, the loss replaces the win in either order.
    /// </summary>
    [Theory]
    [InlineData("over complete", "LEVEL FAILED|0|LINES=0,Collected Coin=0,Total Coin=150|False")]
    [InlineData("complete over", "LEVEL FAILED|0|LINES=0,Collected Coin=0,Total Coin=150|False")]
    [InlineData("complete wait over", "LEVEL COMPLETE|3|LINES=0,Collected Coin=60,Total Coin=210|True")]
    public void LossStandsAndReplacesOnlyAPendingWin(string calls, string panel)
    {
        Level();
        foreach (string call in calls.Split(' '))
            if (call == "wait") Seconds(2);
            else (call == "over" ? caller.gameOver : caller.gameComplete).Invoke(1.5f);
        Seconds(2);
        Assert.Equal(panel, Summary());
    }

    /// <summary>
    /// Next loads the same scene with level id 1 (from level 0), Replay keeps 0, and Menu loads the
    /// map scene with level id -1. Each click shows exactly one interstitial.
    /// </summary>
    [Theory]
    [InlineData("Next level Button", "Map4_Playing", 1)]
    [InlineData("Replay Button", "Map4_Playing", 0)]
    [InlineData("Menu Button", "Map1_Scene", -1)]
    public void PanelButtonsShowAnInterstitialAndLoadTheScene(string button, string scene, int level)
    {
        Ads();
        Level();
        // Zero is passed to the complete call, and three frames are enough for the panel to appear
        // under the upper canvas where the buttons are searched.
        caller.gameComplete.Invoke(0);
        Frames(3);
        upper.GetComponentsInChildren<Button>().Single(b => b.name == button).onClick.Invoke();
        Frames();
        Assert.Equal(1, InterstitialAd.ShownCount);
        Assert.Equal(scene, ActiveScene);
        Assert.Equal(level, GameGlobalEnviroment.levelID);
    }

    /// <summary>
    /// A hunter touching its goal makes completion countable. A later Spike contact marks it
    /// Failed, and touching the goal again does not undo that. Game over is then forced and the
    /// failed panel shows within 1.6 seconds.
    /// </summary>
    [Fact]
    public void HunterRegistersWithLevelStateWhichHandsRulesToGameController()
    {
        Level();
        Make("State", canvas.transform, typeof(GameStateController));
        GameObject h = Hunter(0);
        var hunter = Build<HunterController>(h, c => { c.goalTags = new[] { "Goal" }; c.breakTags = new[] { "Spike" }; });
        Collider2D goal = Box("Goal", canvas.transform, "Goal", 0, 0, 1), spike = Box("Spike", canvas.transform, "Spike", 0, 0, 1);
        var game = state.GetComponent<GameController>();
        Frames(2);
        Assert.Equal(Fx.no, game.isAvailableForGameComplete());
        h.SendMessage("OnCollisionEnter2D", new Collision2D(goal));
        Frames(2);
        Assert.Equal(Fx.count, game.isAvailableForGameComplete());
        Assert.Equal(Fx.no, game.isAvailabeForGameOver());
        h.SendMessage("OnCollisionEnter2D", new Collision2D(spike));
        h.SendMessage("OnCollisionEnter2D", new Collision2D(goal));
        Frames(2);
        Assert.Equal(St.Failed, hunter.collisionStatus);
        Assert.Equal(Fx.force, game.isAvailabeForGameOver());
        Seconds(1.6f);
        Assert.StartsWith("LEVEL FAILED|0|", Summary());
    }

    /// <summary>
    /// Each contact token makes a fresh 100×100 collider at the origin, tagged with its name, so an
    /// enter and a later exit refer to different objects that share a tag. Mud is both a goal and a
    /// break tag, and break wins. Once Failed, a later goal does not lift the status.
    /// </summary>
    [Theory]
    [InlineData(false, 0f, 0f, "OnCollisionEnter2D:Goal", St.Satisfy)]
    [InlineData(false, 0f, 0f, "OnCollisionEnter2D:Goal OnCollisionExit2D:Goal", St.Normal)]
    [InlineData(false, 0f, 0f, "OnCollisionEnter2D:Mud", St.Failed)]
    [InlineData(false, 0f, 0f, "OnCollisionEnter2D:Spike OnCollisionEnter2D:Goal OnTriggerEnter2D:Goal OnTriggerExit2D:Goal", St.Failed)]
    [InlineData(false, 0f, 0f, "OnTriggerEnter2D:Goal", St.Satisfy)]
    [InlineData(false, 0f, 0f, "OnTriggerEnter2D:Goal OnTriggerExit2D:Goal", St.Normal)]
    [InlineData(true, 0f, 0f, "OnTriggerEnter2D:Goal", St.Normal)]
    [InlineData(true, 0f, 0f, "OnTriggerStay2D:Goal", St.Satisfy)]
    [InlineData(true, 0f, 45f, "OnTriggerStay2D:Goal", St.Normal)]
    [InlineData(true, 10f, 45f, "OnTriggerStay2D:Goal", St.Satisfy)]
    [InlineData(true, 0f, 0f, "OnTriggerStay2D:Goal OnTriggerExit2D:Goal", St.Satisfy)]
    [InlineData(true, 0f, 0f, "OnTriggerStay2D:Spike", St.Failed)]
    [InlineData(true, 0f, 45f, "OnTriggerStay2D:Spike", St.Normal)]
    [InlineData(true, 0f, 0f, "OnTriggerStay2D:Spike OnTriggerStay2D:Goal OnTriggerExit2D:Goal", St.Failed)]
    public void CharacterStatusFollowsTagsItTouchesOrSitsInside(bool inside, float broaden, float x, string contacts, St status)
    {
        // In inside mode, entering alone is not enough; a Stay counts only when the 20×20 box lies
        // within the other. At x = 45 the box spans 35 to 55 and overhangs the edge at 50 by 5,
        // and a broaden of 10 is expected to accept that.
        canvas = MakeCanvas();
        var ch = Box("Hunter", canvas.transform, "Hunter", x, 0, 20, typeof(CharacterInterface)).GetComponent<CharacterInterface>();
        ch.triggerInside = inside;
        ch.broaden = broaden;
        ch.goalTags = new[] { "Goal", "Mud" };
        ch.breakTags = new[] { "Spike", "Mud" };
        foreach (string[] c in contacts.Split(' ').Select(c => c.Split(':')))
        {
            Collider2D other = Box(c[1], canvas.transform, c[1], 0, 0, 100);
            ch.SendMessage(c[0], c[0].StartsWith("OnColl") ? new Collision2D(other) : other);
        }
        Assert.Equal(status, ch.collisionStatus);
    }

    /// <summary>
    /// The last reading is the result. Speed 5 reads idle only if the hunter was idle before, as
    /// after 0.5; coming from 12 it reads as moving. At y = -420, below the canvas edge at -360,
    /// speed 5 reads idle as well.
    /// </summary>
    [Theory]
    [InlineData("12 5", 0f, false)]
    [InlineData("12 0.5 5", 0f, true)]
    [InlineData("0.5 5", 0f, true)]
    [InlineData("12 5", -420f, true)]
    public void IdleHasHysteresis(string speeds, float y, bool idle)
    {
        canvas = MakeCanvas();
        GameObject h = Hunter(y);
        var ch = h.AddComponent<CharacterInterface>();
        Frames();
        bool result = true;
        foreach (string s in speeds.Split(' '))
        {
            h.GetComponent<Rigidbody2D>().velocity = new Vector2(float.Parse(s, System.Globalization.CultureInfo.InvariantCulture), 0);
            result = ch.isIdle();
        }
        Assert.Equal(idle, result);
    }

    /// <summary>
    /// Both goal types are checked the same way. Their fields are set by reflection because the
    /// type is only known at run time.
    /// </summary>
    [Theory]
    [InlineData(typeof(GoalController))]
    [InlineData(typeof(Map3_GoalController))]
    public void GoalAnimatesWhileHunterTouchesOrSatisfiedHunterIsInside(Type type)
    {
        canvas = MakeCanvas();
        Collider2D goal = Box("Goal", canvas.transform, "Goal", 0, 0, 10, typeof(Animator)), rock = Box("Rock", canvas.transform, "Rock", 0, 0, 1);
        Component gc = goal.gameObject.AddComponent(type);
        type.GetField("animCondition").SetValue(gc, "Goaled");
        type.GetField("hunterTags").SetValue(gc, new[] { "Hunter" });
        GameObject h = Hunter(0);
        h.AddComponent<CharacterInterface>().goalTags = new[] { "Goal" };
        Frames();
        Func<bool> on = () => goal.GetComponent<Animator>().GetBool("Goaled");
        // A Rock collision must not start the animation, but a hunter collision must.
        goal.SendMessage("OnCollisionEnter2D", new Collision2D(rock));
        Assert.False(on());
        goal.SendMessage("OnCollisionEnter2D", new Collision2D(h.GetComponent<Collider2D>()));
        Assert.True(on());
        goal.SendMessage("OnCollisionExit2D", new Collision2D(h.GetComponent<Collider2D>()));
        // After the collision ends, a hunter that is not satisfied staying inside turns the
        // animation off.
        goal.SendMessage("OnTriggerStay2D", h.GetComponent<Collider2D>());
        Assert.False(on());
        // Once the hunter has touched the goal and is satisfied, staying inside turns the
        // animation on again.
        h.SendMessage("OnCollisionEnter2D", new Collision2D(goal));
        goal.SendMessage("OnTriggerStay2D", h.GetComponent<Collider2D>());
        Assert.True(on());
        GameObject other = Hunter(0);
        other.AddComponent<CharacterInterface>();
        // A second hunter that is not satisfied does not turn off the first hunter's animation,
        // but the satisfied hunter leaving does.
        goal.SendMessage("OnTriggerStay2D", other.GetComponent<Collider2D>());
        Assert.True(on());
        goal.SendMessage("OnTriggerExit2D", h.GetComponent<Collider2D>());
        Assert.False(on());
    }

    /// <summary>
    /// The hazard's collider becomes a trigger after one frame. A Rock passes harmlessly. A
    /// collider on a child of the hunter deactivates the hunter, and exactly one particle plays at
    /// the hunter's position, (30, 40), though two hits were sent.
    /// </summary>
    [Fact]
    public void HunterDestroyerRemovesTouchingHunterOnceWithItsEffect()
    {
        canvas = MakeCanvas();
        GameObject hazard = Make("Hazard", canvas.transform), effect = Make("Effect", hazard.transform);
        Collider2D saw = Box("Saw", hazard.transform, "Untagged", 0, 0, 10);
        Make("Particle", effect.transform, typeof(ParticleSystem)).SetActive(false);
        effect.AddComponent<HunterDestroyerAnimation>();
        hazard.AddComponent<HunterDestroyerController>().colliders = new[] { saw.transform };
        GameObject h = Hunter(0);
        h.transform.localPosition = new Vector3(30, 40);
        h.AddComponent<HunterController>();
        Collider2D arm = Box("Arm", h.transform, "Untagged", 0, 0, 1), rock = Box("Rock", canvas.transform, "Rock", 0, 0, 1);
        Frames();
        Assert.True(saw.isTrigger);
        saw.SendMessage("OnTriggerEnter2D", rock);
        Assert.True(h.activeSelf);
        saw.SendMessage("OnTriggerEnter2D", arm);
        saw.SendMessage("OnCollisionEnter2D", new Collision2D(h.GetComponent<Collider2D>()));
        Assert.False(h.activeSelf);
        ParticleSystem played = Assert.Single(effect.GetComponentsInChildren<ParticleSystem>(true), p => p.isPlaying);
        Assert.Equal(new Vector3(30, 40), played.transform.position);
    }

    /// <summary>
    /// Counts listener calls from every callback component. There is one overload for each event
    /// signature, trigger and collision.
    /// </summary>
    int calls;
    void Hit(GameObject g, Collider2D c) => calls++;
    void Hit(GameObject g, Collision2D c) => calls++;

    /// <summary>
    /// For every phase, each part sends one trigger and one collision message. The four components
    /// have 3 + 2 + 3 + 2 = 10 listeners, so a part that passes all filters adds 10 and a rejected
    /// part adds 0. Listing the part's own transform lets a Rock pass; with an ignore list set, a
    /// Hunter passes even though the accept list names only Wood. With affectToParent, the parent's
    /// Body tag is what is checked.
    /// </summary>
    [Theory]
    [InlineData("", "", false, false, "Hunter", 1)]
    [InlineData("", "Hunter", false, false, "Hunter", 1)]
    [InlineData("", "Hunter", false, false, "Rock", 0)]
    [InlineData("", "Wood", true, false, "Rock", 1)]
    [InlineData("Rock", "Wood", false, false, "Hunter", 1)]
    [InlineData("Hunter", "Hunter", false, false, "Hunter", 0)]
    [InlineData("", "Body", false, true, "Hunter", 1)]
    [InlineData("", "Body", false, false, "Hunter", 0)]
    [InlineData("Body", "", false, true, "Hunter", 0)]
    public void CallbacksPassOnlyWhatTheirTagAndTransformFiltersAccept(string ignore, string accept, bool acceptSelf, bool toParent, string tag, int passes)
    {
        GameObject body = Make("Body"), target = Make("Target");
        body.tag = "Body";
        Collider2D part = Box("Part", body.transform, tag, 0, 0, 1);
        var t1 = target.AddComponent<TriggerCallback2D>();
        var t2 = target.AddComponent<TriggerEnterExitCallback2D>();
        var c1 = target.AddComponent<CollisionCallback2D>();
        var c2 = target.AddComponent<CollisionEnterExitCallback2D>();
        t1.onTriggerEnter.AddListener(Hit); t1.onTriggerStay.AddListener(Hit); t1.onTriggerExit.AddListener(Hit);
        t2.onTriggerEnter.AddListener(Hit); t2.onTriggerExit.AddListener(Hit);
        c1.onCollisionEnter.AddListener(Hit); c1.onCollisionStay.AddListener(Hit); c1.onCollisionExit.AddListener(Hit);
        c2.onCollisionEnter.AddListener(Hit); c2.onCollisionExit.AddListener(Hit);
        foreach (ColliderCallbackInterface f in target.GetComponents<ColliderCallbackInterface>())
        {
            // An empty string stands for an unset filter and becomes null, not an empty array.
            f.ignoreTags = ignore == "" ? null : new[] { ignore };
            f.acceptTags = accept == "" ? null : new[] { accept };
            f.acceptTransforms = acceptSelf ? new[] { part.transform } : null;
            f.affectToParent = toParent;
        }
        foreach (string phase in new[] { "Enter", "Stay", "Exit" })
        {
            target.SendMessage("OnTrigger" + phase + "2D", part);
            target.SendMessage("OnCollision" + phase + "2D", new Collision2D(part));
        }
        Assert.Equal(passes * 10, calls);
    }

    /// <summary>
    /// The ball is 20 wide at x = 45, so it spans 35 to 55 and sticks out of the 100-wide zone. The
    /// Enter sent while it is half out adds nothing. The first Stay after it moves to the centre
    /// reports entering, the second reports staying, the Exit reports leaving, and a Stay while
    /// half out again adds nothing.
    /// </summary>
    [Fact]
    public void CompletelyInsideReportsOnlyWhatLiesWhollyInside()
    {
        Collider2D zone = Box("Zone", null, "Untagged", 0, 0, 100), ball = Box("Ball", null, "Untagged", 45, 0, 20);
        zone.isTrigger = true;
        var cb = zone.gameObject.AddComponent<TriggerCallback2DCompletelyInside>();
        string seen = "";
        cb.onTriggerEnter.AddListener((g, c) => seen += "E");
        cb.onTriggerStay.AddListener((g, c) => seen += "S");
        cb.onTriggerExit.AddListener((g, c) => seen += "X");
        zone.SendMessage("OnTriggerEnter2D", ball);
        ball.transform.localPosition = Vector3.zero;
        zone.SendMessage("OnTriggerStay2D", ball);
        zone.SendMessage("OnTriggerStay2D", ball);
        ball.transform.localPosition = new Vector3(45, 0);
        zone.SendMessage("OnTriggerExit2D", ball);
        zone.SendMessage("OnTriggerStay2D", ball);
        Assert.Equal("ESX", seen);
    }

    Map3_GameStateController map3;
    GameObject runner;

    /// <summary>
    /// Builds map 2, level 0. The goal counts Wood-tagged characters inside its 300-wide owning
    /// area, centred at x = 0. Of woods + 1 boxes, woods sit at x = i * 10 - 50 and one sits at x =
    /// 400, outside the area; with woods = 2 they are at -50, -40 and 400. The runner touches the
    /// goal after one frame, so it starts satisfied.
    /// </summary>
    void Map3(int woods)
    {
        Scene(2, 0, false);
        GameObject prefab = Panel();
        Resources.Add("LevelComplete", prefab);
        Collider2D goal = Box("Goal", canvas.transform, "Goal", 0, -100, 10, typeof(Animator));
        Box("OwningArea", goal.transform, "Untagged", 0, 0, 300).isTrigger = true;
        Build<Map3_GoalController>(goal.gameObject, g => { g.hunterTags = new[] { "Wood" }; g.animCondition = "Goaled"; });
        for (int i = 0; i <= woods; i++) Box("Wood", canvas.transform, "Wood", i == woods ? 400 : i * 10 - 50, -100, 5, typeof(CharacterInterface));
        runner = Hunter(100);
        runner.AddComponent<HunterController>();
        runner.GetComponent<HunterController>().goalTags = new[] { "Goal" };
        runner.GetComponent<HunterController>().breakTags = new[] { "Spike" };
        map3 = Make<Map3_GameStateController>("State", canvas.transform);
        // The countdown length: two seconds after the runner settles.
        map3.countTime = 2;
        map3.upperCanvas = (RectTransform)upper;
        map3.levelComplete = prefab.transform;
        map3.counter = upper.GetComponentInChildren<LevelCompleteCounter>();
        Frames();
        runner.SendMessage("OnCollisionEnter2D", new Collision2D(goal));
    }

    /// <summary>
    /// Stars by wood count: 2 gives 0, 3 and 5 give 1, 8 gives 2, 9 and 12 give 3, and only 12 adds
    /// 30 coins. Saved stars take the larger of the seeded best and the stars earned, so a best of
    /// 3 with 1 star earned stays 3, and no record (-1) with 0 earned saves 0.
    /// </summary>
    [Theory]
    [InlineData(2, -1, 0, 0)]
    [InlineData(3, -1, 1, 0)]
    [InlineData(8, 1, 2, 0)]
    [InlineData(9, -1, 3, 0)]
    [InlineData(12, -1, 3, 30)]
    [InlineData(5, 3, 1, 0)]
    public void Map3IsWonAfterCountTimeAndScoredByWoodInGoal(int woods, int best, int stars, int coins)
    {
        if (best >= 0) GamePref.addStar(2, 0, best);
        Map3(woods);
        // No panel appears while the runner keeps moving. After it stops, the countdown shows
        // within 1.8 seconds and the panel follows 1.2 seconds later.
        runner.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 50);
        Seconds(3);
        Assert.Equal("", Summary());
        runner.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Seconds(1.8f);
        Assert.True(label.activeSelf);
        Assert.Equal("", Summary());
        Seconds(1.2f);
        Assert.Equal($"LEVEL COMPLETE|{stars}|WOODS={woods},Collected Coin={coins},Total Coin={150 + coins}|True", Summary());
        Assert.Equal(Math.Max(best, stars), GamePref.getStarPerLevel(2, 0));
        Assert.Equal(150 + coins, GamePref.getCoin());
        // The coin display shows the new total as text.
        Assert.Equal((150 + coins).ToString(), Txt(canvas.transform, "CoinManager"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Map3IsLostByHazardOrFallWithNoStars(bool fall)
    {
        Map3(4);
        if (fall) runner.transform.localPosition = new Vector3(0, -200);
        else runner.SendMessage("OnCollisionEnter2D", new Collision2D(Box("Spike", canvas.transform, "Spike", 0, 0, 1)));
        Frames(3);
        Assert.Equal("LEVEL FAILED|0|WOODS=4,Collected Coin=0,Total Coin=150|False", Summary());
        Assert.Equal(-1, GamePref.getStarPerLevel(2, 0));
    }

    /// <summary>
    /// Sharing must record the share text and write the screenshot file to disk.
    /// </summary>
    [Fact]
    public void Map3ShareButtonSharesAScreenshotWithText()
    {
        Map3(0);
        Make("Share", null, typeof(NativeShare));
        map3.shareButton();
        Assert.Equal("Brain it on Physics Boxs ! Please help me pass this level...", NativeShare.LastShare.Text);
        Assert.True(File.Exists(NativeShare.LastShare.FilePath));
    }

    /// <summary>
    /// Builds map 1, level 3, with the panel registered and also handed to the component. The
    /// runnable object is a car with a Rigidbody2D.
    /// </summary>
    Map2P2Function Map2()
    {
        Scene(1, 3, false);
        GameObject prefab = Panel();
        Resources.Add("LevelComplete", prefab);
        var map2 = Make<Map2P2Function>("Level", canvas.transform);
        map2.levelComplete = prefab.GetComponent<LevelCompleteController>();
        map2.upperCanvas = upper.GetComponent<Canvas>();
        map2.runnableObject = Make<RunnableObjectController>("Car", canvas.transform, typeof(Rigidbody2D));
        Frames();
        return map2;
    }

    /// <summary>
    /// Each addStar raises the star count and records the car's state at that moment; the second
    /// call leaves position (5, 6), while the velocity is still (3, 4). Two gameComplete calls must
    /// show only one panel, and coins added directly show as collected (30, total 180). The private
    /// fields are read by reflection.
    /// </summary>
    [Fact]
    public void Map2SavesStarsAndRunnerStatusAndShowsThePanelOnce()
    {
        Map2P2Function map2 = Map2();
        GamePref.addStar(1, 3, 1);
        Transform car = map2.runnableObject.transform;
        car.position = new Vector3(10, 20);
        car.GetComponent<Rigidbody2D>().velocity = new Vector2(3, 4);
        map2.addStar();
        car.position = new Vector3(5, 6);
        map2.addStar();
        GamePref.addCoin(30);
        map2.gameComplete();
        map2.gameComplete();
        Frames(2);
        Assert.Equal("LEVEL COMPLETE|2|Collected Coin=30,Total Coin=180|True", Summary());
        Assert.Equal(2, GamePref.getStarPerLevel(1, 3));
        Assert.Equal(2, GamePref.getStarAll());
        Func<string, object> saved = n => typeof(RunnableObjectController).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(map2.runnableObject);
        Assert.Equal(new Vector3(5, 6), saved("savedPosition"));
        Assert.Equal(new Vector2(3, 4), saved("savedVelocity"));
    }

    /// <summary>
    /// toParent loads the map scene with level id -1; restart reloads the level scene and keeps
    /// level 3.
    /// </summary>
    [Theory]
    [InlineData(false, "Map1_Scene", -1)]
    [InlineData(true, "Map4_Playing", 3)]
    public void Map2ButtonsLoadTheMapOrTheSameLevel(bool restart, string scene, int level)
    {
        Ads();
        Map2P2Function map2 = Map2();
        if (restart) map2.restart(); else map2.toParent();
        Frames();
        Assert.Equal(scene, ActiveScene);
        Assert.Equal(level, GameGlobalEnviroment.levelID);
    }

    /// <summary>
    /// Children are made in the order Up, Down, Left, Right, matching the moves array by index. The
    /// null-conditional skips a child that has no Button when listeners are wired.
    /// </summary>
    static GravitySwitcher Switcher(bool useUp = true, bool useLeft = true)
    {
        GameObject g = Make("Gravity");
        foreach (string d in new[] { "Up", "Down", "Left", "Right" }) Make(d, g.transform, typeof(Image), typeof(Button));
        var sw = Build<GravitySwitcher>(g, s => { s.useUp = useUp; s.useLeft = useLeft; });
        Action[] moves = { sw.up, sw.down, sw.left, sw.right };
        for (int i = 0; i < 4; i++) g.transform.GetChild(i).GetComponent<Button>()?.onClick.AddListener(new UnityEngine.Events.UnityAction(moves[i]));
        return sw;
    }

    /// <summary>Presses a direction as a player can: only an active, interactable button.</summary>
    static void Press(GravitySwitcher sw, string direction)
    {
        // Fails the test if the button is missing, hidden or not interactable, so a press can't
        // reach a direction the player could not use.
        Button b = sw.transform.Find(direction).GetComponent<Button>();
        Assert.True(b != null && b.isActiveAndEnabled && b.interactable, direction + " takes no click");
        b.onClick.Invoke();
    }

    /// <summary>
    /// Building the switcher keeps gravity's size of 20 and points it down. Each press turns
    /// gravity to that direction at size 20, sets the time scale from 0 back to 1, and leaves only
    /// the pressed button non-interactable.
    /// </summary>
    [Fact]
    public void GravitySwitcherTurnsGravityAtTheBaseSizeToEachDirectionPressed()
    {
        Physics2D.gravity = new Vector2(20, 0);
        GravitySwitcher sw = Switcher();
        Assert.Equal(new Vector2(0, -20), Physics2D.gravity);
        foreach ((string direction, float x, float y) in new[] { ("Up", 0f, 20f), ("Left", -20f, 0f), ("Right", 20f, 0f), ("Down", 0f, -20f) })
        {
            Time.timeScale = 0;
            Press(sw, direction);
            Assert.Equal(new Vector2(x, y), Physics2D.gravity);
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(direction, sw.GetComponentsInChildren<Button>().Single(b => !b.interactable).name);
        }
    }

    /// <summary>
    /// With Up and Left unused, only Down and Right keep buttons, and the unused images drop to
    /// alpha 0.15. Here the base size is 9.81, so Right gives (9.81, 0).
    /// </summary>
    [Fact]
    public void GravitySwitcherDimsAndDisablesUnusedDirections()
    {
        GravitySwitcher sw = Switcher(useUp: false, useLeft: false);
        Frames();
        Assert.Equal(new[] { "Down", "Right" }, sw.GetComponentsInChildren<Button>().Select(b => b.name));
        Assert.Equal(new[] { 0.15f, 1, 0.15f, 1 }, sw.GetComponentsInChildren<Image>().Select(i => i.color.a));
        Press(sw, "Right");
        Assert.Equal(new Vector2(9.81f, 0), Physics2D.gravity);
        Assert.Equal("Right", sw.GetComponentsInChildren<Button>().Single(b => !b.interactable).name);
    }

    [Theory]
    [InlineData("", 0)]
    [InlineData("R", 1)]
    [InlineData("L", -1)]
    [InlineData("R L", -1)]
    [InlineData("L R", 1)]
    [InlineData("R L -L", 1)]
    [InlineData("R -R", 0)]
    [InlineData("D", 1)]
    [InlineData("LeftArrow", -1)]
    [InlineData("A RightArrow", 1)]
    [InlineData("A -A", 0)]
    public void ButtonDrivePushesTheEngineWhileButtonsOrKeysAreHeld(string presses, int sign)
    {
        // Both buttons start inactive. They stay hidden until an EngineController exists, and one
        // frame after that they show.
        Make<LinePhysics2D>("Lines");
        var drive = Make<ButtonDriveController>("Drive");
        drive.force = 50;
        // Handler index s * 2 + d pairs Right with down/up (0, 1) and Left with down/up (2, 3).
        UnityEngine.Events.UnityAction<BaseEventData>[] handlers = { drive.OnRightDown, drive.OnRightUp, drive.OnLeftDown, drive.OnLeftUp };
        for (int s = 0; s < 2; s++)
        {
            GameObject b = Make(s == 0 ? "Right" : "Left", drive.transform, typeof(Image));
            var trigger = b.AddComponent<EventTrigger>();
            for (int d = 0; d < 2; d++)
            {
                var entry = new EventTrigger.Entry { eventID = d == 0 ? EventTriggerType.PointerDown : EventTriggerType.PointerUp };
                entry.callback.AddListener(handlers[s * 2 + d]);
                trigger.triggers.Add(entry);
            }
            b.SetActive(false);
        }
        Frames();
        Assert.False(drive.transform.GetChild(0).gameObject.activeSelf);
        var body = Make<Rigidbody2D>("Engine");
        body.gameObject.AddComponent<EngineController>();
        Frames();
        Assert.True(drive.transform.GetChild(0).gameObject.activeSelf && drive.transform.GetChild(1).gameObject.activeSelf);
        Time.timeScale = 0;
        // A leading '-' releases the button or key. R and L go through the EventTrigger; other
        // tokens are KeyCode names set through Input. The latest held direction wins, so "R L"
        // gives -1, and releasing L in "R L -L" returns to +1. D and RightArrow push right; A and
        // LeftArrow push left.
        foreach (string p in presses.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string key = p.TrimStart('-');
            var data = new PointerEventData(EventSystem.current);
            if (key == "R" || key == "L")
            {
                var trigger = drive.transform.Find(key == "R" ? "Right" : "Left").GetComponent<EventTrigger>();
                if (p[0] == '-') trigger.OnPointerUp(data); else trigger.OnPointerDown(data);
            }
            else Input.SetKey(Enum.Parse<KeyCode>(key), p[0] != '-');
            Frames();
        }
        // Any press resumes time from 0; with no press, time stays paused.
        Assert.Equal(presses == "" ? 0 : 1, Time.timeScale);
        Frames();
        float v = body.velocity.x;
        Frames();
        // Over one frame, the velocity changes by sign × 50 × fixedDeltaTime, taking each frame as
        // one fixed step.
        Assert.Equal(sign * 50 * Time.fixedDeltaTime, body.velocity.x - v, 4);
    }

    [Fact]
    public void AccelerometerDrivePushesTheEngineByTheTilt()
    {
        Make<AccelerometerDrive>("Tilt").force = 100;
        var body = Make<Rigidbody2D>("Engine");
        body.gameObject.AddComponent<EngineController>();
        // The tilt (-3, 4, 0) has length 5, so its x share is -3 / 5 = -0.6. With force 100 that
        // gives -60 × fixedDeltaTime per frame.
        Input.acceleration = new Vector3(-3, 4, 0);
        Frames();
        float v = body.velocity.x;
        Frames();
        Assert.Equal(-60 * Time.fixedDeltaTime, body.velocity.x - v, 4);
    }
}
