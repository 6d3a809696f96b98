using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean engine stand-in and plays the engine's part: it builds the
/// scene's objects from the project's own components and runs frames.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        EngineLoop.Reset();
        Console.SetOut(log);
        GameGlobalEnviroment.mapID = -1;
        GameGlobalEnviroment.levelID = -1;
        UMLevelInitializer.useOffical = true;
        SceneSwitch.standardGravity = new Vector2(float.NaN, float.NaN);
        SceneManager.SetStartScene("StartMenu");
    }

    public void Dispose()
    {
        Console.SetOut(console);
        EngineLoop.Reset();
    }

    /// <summary>A UI object under parent (null: a scene root) with the given components.</summary>
    protected static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    protected static T Make<T>(string name, Transform parent = null, params Type[] components) where T : Component =>
        (T)Make(name, parent, components).AddComponent(typeof(T));

    protected static Canvas MakeCanvas(string name = "Canvas", int sortingOrder = 0, float width = 1280, float height = 720)
    {
        Canvas canvas = Make<Canvas>(name);
        canvas.sortingOrder = sortingOrder;
        var rect = (RectTransform)canvas.transform;
        rect.sizeDelta = new Vector2(width, height);
        return canvas;
    }

    /// <summary>Hands the loading overlay that every scene switch puts on the top canvas.</summary>
    protected static void AddLoadingPrefab() => Resources.Add("Loading", Make("Loading"));

    protected static void Frames(int n = 1) => EngineLoop.Run(n);
    protected static void Seconds(float s) => EngineLoop.RunFor(s);
    protected static string ActiveScene => SceneManager.GetActiveScene().name;
}
