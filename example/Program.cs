/*
 * Stands in for the engine to drive the start menu once. It registers a Loading object, creates
 * the persistent service objects, and builds a canvas. The canvas's Content holds an AskPanel with
 * an inactive button template under Board/Buttons, plus the five menu buttons wired to
 * StartSceneController; a CoinBoard sits beside Content. Main runs three frames, presses the
 * button named by the first argument and runs three more. It then prints the coin count, any
 * ask-panel answers and the active scene, exiting with 1 when no such button exists and 0
 * otherwise.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: builds the start scene (its StartSceneController on the canvas, the
/// persistent services and a coin board), runs frames, presses the start-menu button named on the
/// command line (Play when none) and prints the log and the active scene.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string pressed = args.Length > 0 ? args[0] : "Play";
        SceneManager.SetStartScene(SceneSwitch.startScene);

        GameObject loading = UI("Loading", null);
        Resources.Add("Loading", loading);

        Service<ShowAdmob>("ShowAdmob");
        Service<AdManager>("AdManager");
        Service<PurchaseInappHandler>("PurchaseInappHandler");
        Service<GameMusicController>("GameMusicController", typeof(AudioSource));
        Service<GameSoundController>("GameSoundController", typeof(AudioSource));

        var canvas = UI("Canvas", null, typeof(Canvas));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        GameObject content = UI("Content", canvas.transform);
        GameObject askPanel = UI("AskPanel", content.transform);
        GameObject board = UI("Board", askPanel.transform);
        // The first child of Buttons is the template that AskPanelController clones for each
        // answer, so it needs a Button and a Text child.
        GameObject template = UI("Button", UI("Buttons", board.transform).transform, typeof(Button));
        UI("Text", template.transform, typeof(Text));
        // The template and the panel start inactive; showPanel activates the panel and each clone,
        // never the template.
        template.SetActive(false);
        askPanel.SetActive(false);
        askPanel.AddComponent<AskPanelController>();

        GameObject coinBoard = UI("CoinBoard", canvas.transform);
        UI("Icon", coinBoard.transform);
        UI("Text", coinBoard.transform, typeof(Text));
        coinBoard.AddComponent<CoinBoardController>();

        var start = canvas.AddComponent<StartSceneController>();
        var buttons = new (string name, UnityAction click)[]
        {
            ("Play", start.PlayButton), ("Exit", start.exitButton), ("Rate", start.rateButton),
            ("MoreGames", start.moreGameButton), ("Video", start.everyPlayButton)
        };
        foreach (var (name, click) in buttons)
            UI(name, content.transform, typeof(Button)).GetComponent<Button>().onClick.AddListener(click);

        EngineLoop.Run(3);
        Console.WriteLine("Coins: " + coinBoard.GetComponentInChildren<Text>().text);
        // Transform.Find without a slash looks only at Content's direct children, so any name from
        // the buttons list matches.
        Transform button = content.transform.Find(pressed);
        if (button == null)
        {
            Console.WriteLine("No start-menu button named " + pressed + "; there are " + string.Join(", ", buttons.Select(b => b.name)));
            return 1;
        }
        Console.WriteLine("Press " + pressed);
        button.GetComponent<Button>().onClick.Invoke();
        EngineLoop.Run(3);
        // GetComponentsInChildren skips inactive objects by default, so the hidden template's
        // label is not printed, only the clones' labels.
        foreach (Text label in askPanel.activeSelf ? askPanel.GetComponentsInChildren<Text>() : new Text[0])
            Console.WriteLine("Ask panel button: " + label.text);
        Console.WriteLine("Coins: " + GamePref.getCoin());
        Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name);
        return 0;
    }

    static GameObject UI(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // SetParent with false keeps the local position, scale and size instead of the world ones.
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    static T Service<T>(string name, params Type[] components) where T : Component
    {
        var go = new GameObject(name, components);
        return go.AddComponent<T>();
    }
}
