// Stands in for the iTween tweening library. Each static call adds one iTween component to the
// target that moves, scales, shakes or fades it linearly (every easeType counts as linear) over
// "time" seconds of Time.deltaTime, after "delay" if given, and then removes itself. A tween takes
// its start value when it begins (Start, or the first Update past its delay); time 0 applies the
// end state on the first Update. As in iTween, a tween that begins while another of the same kind
// runs on the object stops the older one, except a second shake, which is dropped so the running
// shake still ends where it started. Tweens are stopped by destroying the component.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    enum Kind { None, Move, MoveBy, Scale, Shake, Fade }

    // Runtime-only: a clone made by Instantiate carries no tween and removes itself.
    [NonSerialized] Kind kind;
    [NonSerialized] float time, delay, waited, elapsed, applied, alpha;
    [NonSerialized] bool local, includeChildren, begun, done;
    [NonSerialized] float?[] goal;
    [NonSerialized] Vector3 amount, start, end;
    [NonSerialized] Graphic[] graphics;
    [NonSerialized] float[] startAlphas;

    static System.Random shakeRandom = new System.Random(0);
    static iTween() { EngineLoop.Resetting += () => shakeRandom = new System.Random(0); }

    /// <summary>Builds the argument table from name/value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0) throw new ArgumentException("iTween.Hash needs an even number of arguments.");
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Move, "position");
    public static void MoveFrom(GameObject target, Vector3 position, float time) => MoveFrom(target, Hash("position", position, "time", time));
    public static void MoveFrom(GameObject target, Hashtable args) => Launch(target, args, Kind.Move, "position").Reverse();
    public static void MoveBy(GameObject target, Hashtable args)
    {
        iTween t = Launch(target, args, Kind.MoveBy, "amount");
        t.amount = new Vector3(t.goal[0] ?? 0f, t.goal[1] ?? 0f, t.goal[2] ?? 0f);
    }
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale, "scale");
    public static void ScaleFrom(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale, "scale").Reverse();
    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        iTween t = Launch(target, Hash("amount", amount, "time", time), Kind.Shake, "amount");
        t.amount = new Vector3(t.goal[0] ?? 0f, t.goal[1] ?? 0f, t.goal[2] ?? 0f);
    }
    public static void FadeTo(GameObject target, Hashtable args)
    {
        iTween t = Launch(target, args, Kind.Fade, null);
        t.alpha = Number(args["alpha"] ?? args["amount"], 0f);
        t.includeChildren = !(args["includechildren"] is bool b) || b;
    }

    static iTween Launch(GameObject target, Hashtable args, Kind kind, string vectorKey)
    {
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.time = Number(args["time"], 1f);
        t.delay = Number(args["delay"], 0f);
        t.local = args["islocal"] is bool l && l;
        t.goal = new float?[3];
        object v = vectorKey == null ? null : args[vectorKey];
        if (v is Transform tr) v = kind == Kind.Scale ? tr.localScale : t.local ? tr.localPosition : tr.position;
        if (v is Vector2 v2) v = (Vector3)v2;
        if (v is Vector3 v3) for (int i = 0; i < 3; i++) t.goal[i] = v3[i];
        string[] axes = { "x", "y", "z" };
        for (int i = 0; i < 3; i++) if (args.ContainsKey(axes[i])) t.goal[i] = Number(args[axes[i]], 0f);
        return t;
    }

    static float Number(object value, float fallback) => value == null ? fallback : Convert.ToSingle(value);

    /// <summary>The From variants: puts the object at the given value now and tweens back to where it was.</summary>
    void Reverse()
    {
        Vector3 here = Get();
        Set(Goal(here));
        for (int i = 0; i < 3; i++) goal[i] = here[i];
    }

    Vector3 Goal(Vector3 from) => new Vector3(goal[0] ?? from.x, goal[1] ?? from.y, goal[2] ?? from.z);

    Vector3 Get() => kind == Kind.Scale ? transform.localScale : local ? transform.localPosition : transform.position;

    void Set(Vector3 value)
    {
        if (kind == Kind.Scale) transform.localScale = value;
        else if (local) transform.localPosition = value;
        else transform.position = value;
    }

    void Start()
    {
        if (kind == Kind.None) { done = true; Destroy(this); }
        else if (delay <= 0f) Begin();
    }

    void Begin()
    {
        begun = true;
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other == this || !other.begun || other.done || Group(other.kind) != Group(kind)) continue;
            if (kind == Kind.Shake) { done = true; Destroy(this); return; }
            other.done = true;
            Destroy(other);
        }
        if (kind == Kind.Fade)
        {
            graphics = includeChildren ? GetComponentsInChildren<Graphic>(true) : GetComponents<Graphic>();
            startAlphas = Array.ConvertAll(graphics, g => g.color.a);
            return;
        }
        start = Get();
        end = Goal(start);
    }

    static Kind Group(Kind k) => k == Kind.MoveBy ? Kind.Move : k;

    void Update()
    {
        if (done) return;
        float dt = Time.deltaTime;
        if (!begun)
        {
            waited += dt;
            if (waited < delay - 1e-5f) return;
            dt = Math.Max(0f, waited - delay);
            Begin();
            if (done) return;
        }
        elapsed += dt;
        float f = time <= 0f || elapsed >= time - 1e-5f ? 1f : elapsed / time;
        Apply(f);
        if (f >= 1f) { done = true; Destroy(this); }
    }

    void Apply(float f)
    {
        switch (kind)
        {
            case Kind.Move:
            case Kind.Scale:
                Set(Vector3.LerpUnclamped(start, end, f));
                break;
            case Kind.MoveBy:
                transform.Translate(amount * (f - applied), Space.Self);
                applied = f;
                break;
            case Kind.Shake:
                Vector3 jiggle = f >= 1f ? Vector3.zero : new Vector3(amount.x * Jiggle(), amount.y * Jiggle(), amount.z * Jiggle()) * (1f - f);
                Set(start + jiggle);
                break;
            case Kind.Fade:
                for (int i = 0; i < graphics.Length; i++)
                {
                    if (!graphics[i]) continue;
                    Color c = graphics[i].color;
                    c.a = Mathf.LerpUnclamped(startAlphas[i], alpha, f);
                    graphics[i].color = c;
                }
                break;
        }
    }

    static float Jiggle() => (float)(shakeRandom.NextDouble() * 2.0 - 1.0);
}
