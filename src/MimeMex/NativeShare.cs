/*
 * Captures the screen to a PNG in persistent storage and hands text, or that image, to Android's
 * share sheet through Java intents. TakeScreenshot removes any old file first, so ShareCoroutine
 * can treat the file reappearing as the sign that the new capture is written.
 * CaptureScreenAndShare takes a fresh capture. ShareScreenshotWithText reuses whatever capture
 * exists, such as the one taken at game over.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

namespace MimeMex{
public class NativeShare : MonoBehaviour {
    public static NativeShare instance;

    private static String ScreenshotName = "screenshot.png";
    
    private static String screenShotPath;

    void Awake() {
        if (NativeShare.instance == null) {
            NativeShare.instance = this;
        } else {
            GameObject.Destroy(this.gameObject);
        }

        // Builds the full path where the capture is expected, from the bare file name. The path is
        // static, so a duplicate instance that sets it before destroying itself writes the same
        // value.
        screenShotPath = Application.persistentDataPath + "/" + ScreenshotName;
    }

    public void TakeScreenshot() {
        if (File.Exists(screenShotPath))
            File.Delete(screenShotPath);
        // Passes only the file name. The capture is written later, not before this call returns,
        // which is why the share coroutine polls for the file.
        Application.CaptureScreenshot(ScreenshotName);
    }

    public void CaptureScreenAndShare(String text) {
        TakeScreenshot();

        StartCoroutine(ShareCoroutine(text));
    }

    IEnumerator ShareCoroutine(String text) {
        // Uses real time so the 5 second limit still runs while timeScale is 0, for example when
        // paused. On timeout nothing is shared.
        float startTime = Time.realtimeSinceStartup;
        while (!File.Exists(screenShotPath)) {
            if (Time.realtimeSinceStartup - startTime > 5) {
                yield break;
            }

            yield return null;
        }
 
        if (File.Exists(screenShotPath)) {
            ShareScreenshot(text, screenShotPath, string.Empty);
        }
    }

    public void ShareScreenshotWithText(String text) {
        StartCoroutine(ShareCoroutine(text));
    }

    /// <summary>
    /// Shares the text.
    /// </summary>
    /// <param name="shareText">Text.</param>
    /// <param name="subject">header for dialog.</param>
    public void ShareText(String shareText, String subject = "Select ...") {
        // Builds an ACTION_SEND text/plain intent, wraps it in a chooser titled with subject, and
        // starts it from Unity's current activity. This only works on Android.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);
        currentActivity.Call("startActivity", jChooser);
    }

    /// <summary>
    /// Shares the screenshot with text.
    /// </summary>
    /// <param name="shareText">Share text.</param>
    /// <param name="imagePath">Image path.</param>
    /// <param name="url">Not used.</param>
    /// <param name="subject">header text for dialog.</param>
    private static void ShareScreenshot(String shareText, String imagePath, String url, String subject = "Select ...") {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        // Passes the image as a file URI made from the absolute path, typed image/png, with the
        // text added as EXTRA_TEXT.
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("setType", "image/png");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);
        currentActivity.Call("startActivity", jChooser);
    }
}
}
