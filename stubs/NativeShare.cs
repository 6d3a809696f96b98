// Stands in for the NativeShare component, which opens the device's share sheet. No sheet opens:
// it prints what it would share and remembers it in NativeShare.LastShare (cleared on reset).
// ShareScreenshotWithText first captures the screen into Application.persistentDataPath.
using System.IO;
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public const string ScreenshotName = "screenshot.png";

    /// <summary>What one share would have sent: its text and the file attached (null if none).</summary>
    public sealed class SharedContent
    {
        public string Text { get; }
        public string FilePath { get; }
        internal SharedContent(string text, string filePath) { Text = text; FilePath = filePath; }
        public override string ToString() => "\"" + Text + "\" with " + (FilePath ?? "no file");
    }

    /// <summary>The last share made since the last reset, or null.</summary>
    public static SharedContent LastShare { get; private set; }

    public void ShareScreenshotWithText(string text)
    {
        ScreenCapture.CaptureScreenshot(ScreenshotName);
        Share(text, Path.Combine(Application.persistentDataPath, ScreenshotName));
    }

    public void callActionShare(string path, string text) => Share(text, path);

    void Share(string text, string filePath)
    {
        LastShare = new SharedContent(text, filePath);
        Debug.Log("[NativeShare] Share " + LastShare);
    }

    static NativeShare() { EngineLoop.Resetting += () => LastShare = null; }
}
