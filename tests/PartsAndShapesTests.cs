/*
 * Checks the small scene components one at a time: hooks on a loop, a propeller, a belt, bubbles,
 * timed objects, collider fitting and cutting, mesh drawing, prefab placeholders, canvas scaling
 * and grid arrangement. Each test makes only the objects its component needs and sets its public
 * fields. It then steps the engine with Frames, Seconds or EngineLoop and compares positions,
 * sizes, flags or point lists. Pts and Near turn vectors into forms that compare without float
 * noise.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PartsAndShapesTests : GameTest
{
    static RectTransform R(GameObject g) => (RectTransform)g.transform;
    /// <summary>
    /// Makes an object whose RectTransform is w by h, under parent when one is given.
    /// </summary>
    static RectTransform Rect(string name, float w, float h, Transform parent = null)
    {
        var r = R(Make(name, parent));
        r.sizeDelta = new Vector2(w, h);
        return r;
    }
    /// <summary>
    /// Passes when the two points are within 0.01 of each other; the message shows both.
    /// </summary>
    static void Near(Vector2 want, Vector2 got) => Assert.True((want - got).magnitude < 0.01f, want + " != " + got);
    /// <summary>
    /// Axis-aligned rectangle as four corners in the order (x0,y0), (x0,y1), (x1,y1), (x1,y0).
    /// </summary>
    static Vector2[] Sq(float x0, float y0, float x1, float y1) => new[] { new Vector2(x0, y0), new Vector2(x0, y1), new Vector2(x1, y1), new Vector2(x1, y0) };
    /// <summary>
    /// Rounds each point to whole numbers and joins the x,y pairs with spaces; adding 0f turns a
    /// rounded -0 into 0 so it prints as 0.
    /// </summary>
    static string Pts(Vector2[] ps) => string.Join(" ", ps.Select(p => (Mathf.Round(p.x) + 0f) + "," + (Mathf.Round(p.y) + 0f)));

    /// <summary>
    /// The 300 by 100 loop is a stadium: 200-long straight sides and ends of radius 50, 400 + 100π
    /// ≈ 714.16 around. speed is the share of that distance covered per second, starting at the top
    /// centre and moving right. So 0.1 gives 71.416 along the top, and 0.25 gives 100 of straight
    /// plus a quarter circle (78.54), ending on the right tip. Negative speed wraps, so -0.25 lands
    /// where 0.75 does.
    /// </summary>
    [Theory]
    [InlineData(0.1f, 71.416f, 50, 0, 1)]
    [InlineData(0.195011f, 135.355f, 35.355f, 0.7071f, 0.7071f)]
    [InlineData(0.25f, 150, 0, 1, 0)]
    [InlineData(0.5f, 0, -50, 0, -1)]
    [InlineData(0.75f, -150, 0, -1, 0)]
    [InlineData(-0.25f, -150, 0, -1, 0)]
    [InlineData(0.9f, -71.416f, 50, 0, 1)]
    public void HookRunsRoundItsLoopFacingOutward(float speed, float x, float y, float ux, float uy)
    {
        var loop = Rect("Loop", 300, 100);
        loop.position = new Vector3(10, 20);
        var moc = Make<MocController>("Moc");
        moc.parent = loop;
        moc.speed = speed;
        EngineLoop.Run(1, 1f);
        Near(new Vector2(x + 10, y + 20), moc.transform.position);
        Near(new Vector2(ux, uy), moc.transform.up);
    }

    [Theory]
    [InlineData(4, "150,0 0,-50 -150,0 0,50")]
    [InlineData(1, "150,0")]
    public void HookChainSpreadsItsHooksEvenlyRoundTheLoop(int numberOfMoc, string positions)
    {
        // Four hooks a quarter of the loop apart at speed 0.25 end after 1 s at the right tip, the
        // bottom, the left tip and the top; a single hook ends only at the right tip.
        var loop = Rect("Loop", 300, 100);
        loop.gameObject.AddComponent<MocChuyenController>().numberOfMoc = numberOfMoc;
        var moc = Make<MocController>("Moc", loop);
        moc.parent = loop;
        moc.speed = 0.25f;
        // A zero-length step runs start-up before any time passes.
        EngineLoop.Step(0);
        EngineLoop.Run(1, 1f);
        Assert.Equal(positions, Pts(loop.GetComponentsInChildren<MocController>().Select(m => (Vector2)m.transform.position).ToArray()));
    }

    /// <summary>Writes the place during the frame, as an animation clip would.</summary>
    class AnimatedPlace : MonoBehaviour
    {
        void Update() => ((RectTransform)transform).anchoredPosition = new Vector2(50, 50);
    }

    [Fact]
    public void PropellerHoldsItsPlaceAndSpinsAtItsSpeed()
    {
        // The propeller must keep the anchored place it had at its first frame, (5, 6). It holds
        // against later writes by code and by another component's Update. Its speed must also
        // reach the animator's speed parameter.
        var p = Make<PropellerController>("Propeller", null, typeof(Animator));
        p.speed = 3;
        R(p.gameObject).anchoredPosition = new Vector2(5, 6);
        Frames();
        R(p.gameObject).anchoredPosition = new Vector2(50, 50);
        Frames();
        Assert.Equal(new Vector2(5, 6), R(p.gameObject).anchoredPosition);
        p.gameObject.AddComponent<AnimatedPlace>();
        Frames();
        Assert.Equal(new Vector2(5, 6), R(p.gameObject).anchoredPosition);
        Assert.Equal(3, p.GetComponent<Animator>().GetFloat("speed"));
    }

    [Theory]
    [InlineData(250, true, 2.5f)]
    [InlineData(-50, false, 0.5f)]
    public void BeltRunsItsAnimationByTheEffectorSpeed(float speed, bool forward, float animSpeed)
    {
        // The animation follows the effector: direction comes from the sign of speed and the rate
        // from its size over 100, so 250 gives forward at 2.5 and -50 backward at 0.5.
        var belt = Make<BangChuyen>("Belt", null, typeof(SurfaceEffector2D), typeof(Animator));
        belt.GetComponent<SurfaceEffector2D>().speed = speed;
        Frames();
        var anim = belt.GetComponent<Animator>();
        Assert.Equal(forward, anim.GetBool("Forward"));
        Assert.Equal(animSpeed, anim.speed, 4);
    }

    [Fact]
    public void BubblesSpawnOnTheDiagonalAndExpire()
    {
        // Two particle templates sit in a 200 by 100 area, each running 1 s with a 2 s lifetime,
        // and spawns come 1 s apart.
        var gen = Rect("Bubbles", 200, 100);
        foreach (string n in new[] { "A", "B" })
        {
            var main = Make<ParticleSystem>(n, gen).main;
            main.duration = 1; main.startLifetimeMultiplier = 2;
        }
        var bg = gen.gameObject.AddComponent<BubbleGenerator>();
        bg.minDelay = bg.maxDelay = 1;
        // The templates are hidden as soon as the generator is added.
        Assert.All(new[] { 0, 1 }, i => Assert.False(gen.GetChild(i).gameObject.activeSelf));
        Seconds(0.5f);
        // The first spawn is the third child, a clone that is active and playing.
        var first = gen.GetChild(2);
        Assert.EndsWith("(Clone)", first.name);
        Assert.True(first.gameObject.activeSelf && first.GetComponent<ParticleSystem>().isPlaying);
        Vector2 p = first.localPosition;
        Assert.InRange(p.x, -100, 100);
        // Spawns lie on the area's diagonal, y = x / 2 because the area is 200 by 100.
        Assert.Equal(p.x / 2, p.y, 3);
        Seconds(2);
        // At 2.5 s three clones sit beside the two templates. A second later the first clone is
        // gone but the count is still 5, so a newer one took its place.
        Assert.Equal(5, gen.childCount);
        Seconds(1);
        Assert.True(first == null);
        Assert.Equal(5, gen.childCount);
        Assert.All(new[] { 0, 1 }, i => Assert.False(gen.GetChild(i).gameObject.activeSelf));
    }

    [Fact]
    public void TimedObjectCountsDownOnlyWhileTimeRuns()
    {
        var go = Make("Timed");
        var top = Make<Image>("Top", Make("Counter", go.transform).transform);
        var t = go.AddComponent<TimelyDestroyObjectController>();
        // A duration of 2 out of a maximumTime of 4 fills the counter to 0.5. With timeScale 0, 5
        // s change nothing. After 1.5 s of running time 0.5 s remain, a fill near 0.125, and 0.6 s
        // more destroys the object.
        t.duration = 2; t.maximumTime = 4;
        Frames();
        Assert.Equal(0.5f, top.fillAmount);
        Time.timeScale = 0;
        Seconds(5);
        Assert.True(go != null);
        Time.timeScale = 1;
        Seconds(1.5f);
        Assert.True(go != null);
        Assert.InRange(top.fillAmount, 0.1f, 0.2f);
        Seconds(0.6f);
        Assert.True(go == null);
    }

    [Fact]
    public void IgnorerIgnoresEveryPairAndLeaves()
    {
        // Three colliders give three pairs; each is ignored after the first frame, and then the
        // ignorer removes itself.
        var cs = new Collider2D[] { Make<BoxCollider2D>("A"), Make<CircleCollider2D>("B"), Make<PolygonCollider2D>("C") };
        var ig = Make<CollisionIgnorer>("Ignorer");
        ig.colliders = cs;
        // Checked before the frame to show the pair was not already ignored.
        Assert.False(Physics2D.GetIgnoreCollision(cs[0], cs[2]));
        Frames();
        Assert.True(Physics2D.GetIgnoreCollision(cs[0], cs[1]) && Physics2D.GetIgnoreCollision(cs[0], cs[2]) && Physics2D.GetIgnoreCollision(cs[1], cs[2]));
        Assert.Null(ig.GetComponent<CollisionIgnorer>());
    }

    [Fact]
    public void ImageScrollsWhileTimeIsFrozen()
    {
        var f = Make<RawImageFloating>("Sky", null, typeof(RawImage));
        // At timeScale 0, ten 0.1 s steps still shift the uv x by -speed per second, -0.5 in all.
        f.speed = 0.5f;
        Time.timeScale = 0;
        EngineLoop.Run(10, 0.1f);
        Assert.Equal(-0.5f, f.GetComponent<RawImage>().uvRect.x, 4);
    }

    [Fact]
    public void DraggableFollowsTheMouseWhileEnabled()
    {
        // While dragging, the piece ends at the mouse's x and y with z at 0, not the mouse's 5 or
        // its old 7; once disabled, a drag leaves it where it was.
        var d = Make<Draggable>("Piece");
        d.transform.position = new Vector3(1, 2, 7);
        Frames();
        Input.mousePosition = new Vector3(30, 40, 5);
        d.SendMessage("OnMouseDown");
        d.SendMessage("OnMouseDrag");
        d.SendMessage("OnMouseUp");
        Assert.Equal(new Vector3(30, 40, 0), d.transform.position);
        d.enabled = false;
        Input.mousePosition = new Vector3(90, 90);
        d.SendMessage("OnMouseDrag");
        Assert.Equal(new Vector3(30, 40, 0), d.transform.position);
    }

    [Fact]
    public void FpsLabelShowsTheFrameRate()
    {
        // One 0.02 s frame reads as 50 frames per second.
        var t = Make<Text>("Fps", null, typeof(FPS));
        EngineLoop.Run(1, 0.02f);
        Assert.Equal("FPS: 50", t.text);
    }

    [Fact]
    public void FittersSizeTheirCollidersToTheRect()
    {
        // Each fitter gets a 100 by 60 rect with its pivot at the lower left, so every collider
        // centre starts at (50, 30).
        var rs = new[] { typeof(BoxColliderFitter), typeof(CapsuleColliderFitter), typeof(CircleColliderFitter) }.Select(t =>
        {
            var r = Rect(t.Name, 100, 60);
            r.pivot = Vector2.zero;
            r.gameObject.AddComponent(t);
            return r;
        }).ToArray();
        var box = rs[0].GetComponent<BoxCollider2D>(); var cap = rs[1].GetComponent<CapsuleCollider2D>(); var circle = rs[2].GetComponent<CircleCollider2D>();
        Assert.Equal((new Vector2(50, 30), new Vector2(100, 60)), (box.offset, box.size));
        Assert.Equal((new Vector2(50, 30), new Vector2(100, 60), CapsuleDirection2D.Horizontal), (cap.offset, cap.size, cap.direction));
        // The circle radius is half the shorter side: 30 for 100 by 60 and 20 once the width is
        // 40. The capsule turns vertical when the height becomes the longer side.
        Assert.Equal((new Vector2(50, 30), 30f), (circle.offset, circle.radius));
        // Resizing updates all three colliders without waiting for a frame.
        foreach (var r in rs) r.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 40);
        Assert.Equal((new Vector2(20, 30), new Vector2(40, 60)), (box.offset, box.size));
        Assert.Equal((new Vector2(40, 60), CapsuleDirection2D.Vertical), (cap.size, cap.direction));
        Assert.Equal((new Vector2(20, 30), 20f), (circle.offset, circle.radius));
    }

    /// <summary>
    /// A 10 by 10 square is cut by a rectangle offset to the square's world place, (100, 50). A
    /// corner hole leaves an L with six points. A band across the middle leaves two pieces. A hole
    /// inside leaves one outline that runs from (2, 0) up to the hole, round it and back.
    /// </summary>
    [Theory]
    [InlineData(5, 5, 15, 15, "5,10 0,10 0,0 10,0 10,5 5,5")]
    [InlineData(-5, 3, 15, 7, "0,3 0,0 10,0 10,3|0,7 0,10 10,10 10,7")]
    [InlineData(2, 3, 5, 6, "2,0 10,0 10,10 0,10 0,0 2,0 2,3 2,6 5,6 5,3 2,3")]
    public void CutterReplacesThePolygonByItsPieces(float x0, float y0, float x1, float y1, string pieces)
    {
        var go = Make("Wall");
        // The wall stays inactive until polygon and cutter are set, so the cutter's start-up sees
        // both.
        go.SetActive(false);
        go.transform.position = new Vector3(100, 50);
        var poly = go.AddComponent<PolygonCollider2D>();
        poly.points = Sq(0, 0, 10, 10);
        var cut = Make<PolygonCollider2D>("Hole");
        cut.offset = new Vector2(100, 50);
        cut.points = Sq(x0, y0, x1, y1);
        var cc = go.AddComponent<ColliderCutter>();
        cc.polygon = poly;
        cc.cutter = new[] { cut };
        go.SetActive(true);
        Frames();
        // After a frame the original polygon, the cutter collider and the ColliderCutter are all
        // destroyed, and only the pieces remain.
        Assert.True(poly == null && cut == null && go.GetComponent<ColliderCutter>() == null);
        Assert.Equal(pieces, string.Join("|", go.GetComponents<PolygonCollider2D>().Select(c => Pts(c.points))));
    }

    [Fact]
    public void HoleIsBridgedToTheNearestEdgeAlongAVerticalSide()
    {
        // The outline has a slot cut in from the left side between y 1 and 2. The hole's corner
        // (2, 3) is bridged straight down to the slot's upper edge at y 2, the nearest edge below,
        // not to the bottom at y 0.
        Vector2[] slotted = { new Vector2(0, 0), new Vector2(0, 1), new Vector2(8, 1), new Vector2(8, 2), new Vector2(0, 2), new Vector2(0, 10), new Vector2(10, 10), new Vector2(10, 0) };
        Vector2[] piece = Assert.Single(FuncPolyCollPit.PolygonLineCollidePolygonLine(slotted, Sq(2, 3, 5, 6)));
        Assert.Equal("2,2 8,2 8,1 0,1 0,0 10,0 10,10 0,10 0,2 2,2 2,3 2,6 5,6 5,3 2,3", Pts(piece));
    }

    [Fact]
    public void PolygonIsDrawnAsATriangulatedMesh()
    {
        // An L-shaped six-point polygon gives four triangles, twelve indices, matching what
        // Triangulator gives for the same points.
        var pts = new[] { new Vector2(0, 0), new Vector2(0, 10), new Vector2(5, 10), new Vector2(5, 5), new Vector2(10, 5), new Vector2(10, 0) };
        var go = Make("Shape");
        go.AddComponent<PolygonCollider2D>().points = pts;
        var m = go.AddComponent<PolygonColliderDrawMesh>();
        m.material = Resources.Load<Material>("Wood");
        Frames();
        var mesh = go.GetComponent<MeshFilter>().mesh;
        Assert.Equal(pts.Select(p => (Vector3)p), mesh.vertices);
        Assert.Equal(new Triangulator(pts).Triangulate(), mesh.triangles);
        Assert.Equal(12, mesh.triangles.Length);
        Assert.Same(m.material, go.GetComponent<MeshRenderer>().material);
    }

    [Fact]
    public void PlaceholderIsReplacedByThePrefabInItsSlot()
    {
        // The prefab has the slot's size with its pivot at the lower left, and the slot sits
        // between siblings A and B.
        var prefab = Rect("Piece", 80, 50);
        prefab.pivot = Vector2.zero;
        Resources.Add("Piece", prefab.gameObject);
        var board = Rect("Board", 400, 400);
        Make("A", board);
        var slot = Rect("Slot", 80, 50, board);
        slot.anchoredPosition = new Vector2(30, 20);
        slot.gameObject.AddComponent<UpdatePrefab>().prefabName = "Piece";
        Make("B", board);
        Vector3[] want = new Vector3[4], got = new Vector3[4];
        slot.GetWorldCorners(want);
        Frames();
        Assert.True(slot == null);
        var piece = (RectTransform)board.GetChild(1);
        // The replacement takes the slot's sibling index and a name built from the prefab and slot
        // names. It keeps the same world corners and has no UpdatePrefab.
        Assert.Equal("[U] Piece_[Slot]", piece.name);
        Assert.Null(piece.GetComponent<UpdatePrefab>());
        piece.GetWorldCorners(got);
        Assert.Equal(want, got);
        // A placeholder with no parent is expected to be replaced too, within two frames.
        var root = Make("Root", null, typeof(UpdatePrefab));
        root.GetComponent<UpdatePrefab>().prefabName = "Piece";
        Frames(2);
        Assert.True(root == null && GameObject.Find("[U] Piece_[Root]") != null);
    }

    [Fact]
    public void PlaceholderWithoutPrefabStaysAndReports()
    {
        var slot = Make("Slot", Make("Board").transform, typeof(UpdatePrefab));
        slot.GetComponent<UpdatePrefab>().prefabName = "Missing";
        Frames();
        // A missing prefab only logs an error; the placeholder stays but drops its UpdatePrefab.
        Assert.Contains("[Error] Not found Prefab name Missing", log.ToString());
        Assert.True(slot != null && slot.GetComponent<UpdatePrefab>() == null);
    }

    [Fact]
    public void CanvasFollowsTheRectSizeAndPlace()
    {
        var area = Rect("Area", 300, 200);
        area.position = new Vector3(50, 60, 3);
        area.localScale = new Vector3(2, 2, 1);
        var canvas = MakeCanvas("World", 0, 10, 10);
        // The canvas starts inactive. After the area is resized and two frames pass, it is active
        // and matches the area's size, scale and x, y, with z at 0 instead of the area's 3.
        canvas.gameObject.SetActive(false);
        area.gameObject.AddComponent<CanvasWorldSpaceScaler>().canvas = new[] { canvas };
        Frames();
        area.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 250);
        Frames(2);
        var cr = R(canvas.gameObject);
        Assert.True(canvas.gameObject.activeSelf);
        Assert.Equal((new Vector2(300, 250), new Vector3(2, 2, 1), new Vector3(50, 60, 0)), (cr.rect.size, cr.localScale, cr.position));
    }

    [Fact]
    public void ArrangeLaysItemsInAGrid()
    {
        var parent = Rect("Grid", 10, 10);
        var items = Enumerable.Range(0, 5).Select(i => Rect("I" + i, 100, 50, parent)).ToArray();
        // Items are 100 by 50 with spacing 10 and padding 20, at most 500 wide. Four fit a row (4
        // × 100 + 3 × 10 + 2 × 20 = 470), while five would need 580, so the grid is 470 by 150.
        // Centres run from x -165 to 165, with y 30 for the first row and -30 for the second.
        TransformArrange.arrangeVertical(parent, items, new Vector2(100, 50), new Vector2(10, 10), new Vector2(20, 20), 500f);
        Assert.Equal(new Vector2(470, 150), parent.rect.size);
        Assert.Equal(new[] { -165f, 30, -55, 30, 55, 30, 165, 30, -165, -30 }, items.SelectMany(i => new[] { i.localPosition.x, i.localPosition.y }));
    }

    [Fact]
    public void DragThresholdFollowsTheScreenDpi()
    {
        var es = Make<EventSystem>("EventSystem");
        Make("Canvas", null, typeof(CanvasScaler), typeof(UpdateDragThreshold));
        Frames();
        // After one frame the event system's drag threshold is expected to be 13.
        Assert.Equal(13, es.pixelDragThreshold);
    }

    [Fact]
    public void ChildPrefabsAreMadeOnlyInTheEditor()
    {
        Resources.Add("Piece", Make("Piece"));
        var a = Make<ActualizationChildPrefabs>("Holder");
        a.isActualizable = true;
        var slot = Make<UpdatePrefab>("Slot", a.transform);
        slot.prefabName = "Piece";
        // OnValidate is called outside the editor, so no child may be instantiated under the slot.
        a.SendMessage("OnValidate");
        Assert.Equal(0, slot.transform.childCount);
    }
}
