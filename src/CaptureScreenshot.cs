/*
 * Renders the attached camera offscreen at a fixed resolution and field of view, then writes the
 * image as a PNG under the persistent data folder. A request only sets a flag. The capture runs in
 * the next LateUpdate, after the frame's other updates, so several requests in one frame still
 * give one shot.
 */
using System;
using System.IO;
using UnityEngine;

public class CaptureScreenshot : MonoBehaviour {
    private bool takeHiResShot;
    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof (CaptureScreenshot));
    public float FieldOfView = 60f;
    public int resHeight = 2880;
    public int resWidth = 5120;

    public static string ScreenshotPath(int width, int height) {
        // The name holds the size and the local time to the second, e.g.
        // HighResScreenshot_5120x2880_<time>.png. Two captures of the same size in the same second
        // get the same path, and the later write replaces the file.
        return Path.Combine(Application.persistentDataPath, string.Format("HighResScreenshot_{0}x{1}_{2}.png", width,
            height, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss")));
    }

    [ContextMenu("Capture Screenshot")]
    public void TakeHiResShot() {
        takeHiResShot = true;
    }

    private void LateUpdate() {
        if (takeHiResShot) {
            // Cleared before rendering so each request renders exactly once.
            takeHiResShot = false;
            Camera component = GetComponent<Camera>();
            // The camera's own field of view is saved here and put back after the render, so only
            // this capture uses FieldOfView.
            float fieldOfView = component.fieldOfView;
            component.fieldOfView = FieldOfView;
            RenderTexture renderTexture = new RenderTexture(resWidth, resHeight, 24);
            component.targetTexture = renderTexture;
            Texture2D texture2D = new Texture2D(resWidth, resHeight, TextureFormat.ARGB32, false);
            component.Render();
            // ReadPixels copies from the active render texture, so it must be set after Render and
            // before the read.
            RenderTexture.active = renderTexture;
            texture2D.ReadPixels(new Rect(0f, 0f, resWidth, resHeight), 0, 0);
            // Clearing targetTexture sends the camera's output back to the screen for later
            // frames.
            component.targetTexture = null;
            component.fieldOfView = fieldOfView;
            RenderTexture.active = null;
            Destroy(renderTexture);
            byte[] bytes = texture2D.EncodeToPNG();
            Destroy(texture2D);
            string path = ScreenshotPath(resWidth, resHeight);
            logger.InfoFormat(
                "Attempting to save screenshot to {0}. You can get this file by unplugging, re-plugging, and opening the phone in Windows Explorer and browsing to Android/data/com.lorlerio.keeptalkingandnobodyexplodes/files",
                path);
            File.WriteAllBytes(path, bytes);
        }
    }
}
