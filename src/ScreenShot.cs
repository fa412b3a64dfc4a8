using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Captures the screen at the end of a frame and writes it as a PNG file; isFinish is set once the
/// file is written and cleared when a capture starts.
/// </summary>
public static class ScreenShot {
    public static bool isFinish;

    public static void CaptureScreenshotAsync(Rect rect, string path, MonoBehaviour behaviour) {
        isFinish = false;
        behaviour.StartCoroutine(Capture(rect, path));
    }

    static IEnumerator Capture(Rect rect, string path) {
        yield return new WaitForEndOfFrame();

        Texture2D texture = new Texture2D((int)rect.width, (int)rect.height);
        texture.ReadPixels(rect, 0, 0);
        texture.Apply();
        File.WriteAllBytes(path, texture.EncodeToPNG());

        isFinish = true;
    }

    public static string GetScreenShotPath() {
        return Application.persistentDataPath + "/ScreenShot.png";
    }
}
