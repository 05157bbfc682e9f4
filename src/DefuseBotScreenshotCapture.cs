using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using I2.Loc;
using log4net;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Saves screenshots for the bot and the capture tools. A shot is rendered at the asked size
/// through a copy of the given camera (or the main camera), cropped to a normalized view rect and
/// saved as PNG under the persistent data folder. "LANG" in a file name becomes the language code,
/// so one name can be captured once per language.
/// </summary>
public class DefuseBotScreenshotCapture
{
    protected static ILog logger = LogManager.GetLogger(typeof(DefuseBotScreenshotCapture));

    public const string LANGUAGE_PLACEHOLDER = "LANG";

    public const string DEFAULT_FOLDER = "Screenshots";

    protected List<string> languageCodes;

    /// <summary>
    /// Reads the languages that the all-language captures go through. Captures that need them
    /// call this themselves when it has not run.
    /// </summary>
    public void Initialize()
    {
        languageCodes = I2.Loc.LocalizationManager.GetAllLanguagesCode(true, true);
        if (languageCodes == null)
        {
            languageCodes = new List<string>();
        }
        logger.DebugFormat("Screenshot capture ready for {0} languages", languageCodes.Count);
    }

    /// <summary>
    /// Captures in the current language. Returns the path written.
    /// </summary>
    public string TakeCroppedScreenshot(Rect viewRect, string customFilename, Camera cameraToCopy, int renderWidth, int renderHeight)
    {
        string path = GetScreenshotPath(customFilename, renderWidth, renderHeight, GetCurrentLanguageCode());
        Texture2D image = RenderCropped(viewRect, cameraToCopy, renderWidth, renderHeight);
        Save(image, path);
        return path;
    }

    /// <summary>
    /// Captures once per language in one go, for tools that run outside play mode. With
    /// skipExisting, languages whose file is already there are left alone. The language in use
    /// before is restored.
    /// </summary>
    public void TakeCroppedScreenshotAllLanguages(Rect viewRect, string customFilename, bool skipExisting, int renderWidth, int renderHeight)
    {
        string originalLanguageCode = GetCurrentLanguageCode();
        foreach (string languageCode in GetLanguageCodes())
        {
            string path = GetScreenshotPath(customFilename, renderWidth, renderHeight, languageCode);
            if (skipExisting && File.Exists(path))
            {
                continue;
            }
            SetLanguage(languageCode);
            Save(RenderCropped(viewRect, null, renderWidth, renderHeight), path);
        }
        RestoreLanguage(originalLanguageCode);
    }

    /// <summary>
    /// Captures once per language, waiting after each language change until the frame has been
    /// drawn in that language. The language in use before is restored.
    /// </summary>
    public IEnumerator TakeCroppedScreenshotAllLanguagesRoutine(Rect viewRect, string customFilename, Camera cameraToCopy, int renderWidth, int renderHeight)
    {
        string originalLanguageCode = GetCurrentLanguageCode();
        foreach (string languageCode in GetLanguageCodes())
        {
            SetLanguage(languageCode);
            // One frame for the text to be localized again, and its end for it to be drawn.
            yield return null;
            yield return new WaitForEndOfFrame();

            string path = GetScreenshotPath(customFilename, renderWidth, renderHeight, languageCode);
            Save(RenderCropped(viewRect, cameraToCopy, renderWidth, renderHeight), path);
        }
        RestoreLanguage(originalLanguageCode);
    }

    protected List<string> GetLanguageCodes()
    {
        if (languageCodes == null)
        {
            Initialize();
        }
        if (languageCodes.Count == 0)
        {
            return new List<string> { GetCurrentLanguageCode() };
        }
        return languageCodes;
    }

    protected string GetCurrentLanguageCode()
    {
        string code = I2.Loc.LocalizationManager.CurrentLanguageCode;
        return string.IsNullOrEmpty(code) ? "en" : code;
    }

    /// <summary>
    /// Switches the shown language for a capture only: the player's saved choice is not touched.
    /// </summary>
    protected void SetLanguage(string languageCode)
    {
        I2.Loc.LocalizationManager.SetLanguageAndCode(I2.Loc.LocalizationManager.GetLanguageFromCode(languageCode, true), languageCode, false, false);
    }

    protected void RestoreLanguage(string languageCode)
    {
        if (GetCurrentLanguageCode() != languageCode)
        {
            SetLanguage(languageCode);
        }
    }

    /// <summary>
    /// The full path for a shot: the given name (or a timestamped default) under the persistent
    /// data folder, with LANG replaced by the language code.
    /// </summary>
    public string GetScreenshotPath(string customFilename, int renderWidth, int renderHeight, string languageCode)
    {
        string filename = customFilename;
        if (string.IsNullOrEmpty(filename))
        {
            filename = string.Format("{0}/screenshot-{1}-{2}x{3}_{4}.png", DEFAULT_FOLDER,
                DateTime.Now.ToString("yyyyMMdd-HHmmss-fff"), renderWidth, renderHeight, LANGUAGE_PLACEHOLDER);
        }
        filename = filename.Replace(LANGUAGE_PLACEHOLDER, languageCode);
        return Path.Combine(Application.persistentDataPath, filename);
    }

    /// <summary>
    /// Renders the camera into a texture of the asked size and reads back the part inside the
    /// normalized view rect, e.g. (0.2, 0.03, 0.6, 0.94) of 1920x1080 gives 1152x1015 pixels.
    /// </summary>
    protected Texture2D RenderCropped(Rect viewRect, Camera cameraToCopy, int renderWidth, int renderHeight)
    {
        RenderTexture renderTexture = new RenderTexture(renderWidth, renderHeight, 24);
        Camera sourceCamera = cameraToCopy != null ? cameraToCopy : Camera.main;
        if (sourceCamera != null)
        {
            GameObject cameraObject = new GameObject("ScreenshotCamera");
            Camera screenshotCamera = cameraObject.AddComponent<Camera>();
            screenshotCamera.CopyFrom(sourceCamera);
            screenshotCamera.targetTexture = renderTexture;
            screenshotCamera.Render();
            screenshotCamera.targetTexture = null;
            Object.DestroyImmediate(cameraObject);
        }

        int width = Mathf.Max(1, Mathf.RoundToInt(renderWidth * viewRect.width));
        int height = Mathf.Max(1, Mathf.RoundToInt(renderHeight * viewRect.height));
        RenderTexture previousActive = RenderTexture.active;
        RenderTexture.active = renderTexture;
        Texture2D image = new Texture2D(width, height, TextureFormat.ARGB32, false);
        image.ReadPixels(new Rect(viewRect.x * renderWidth, viewRect.y * renderHeight, width, height), 0, 0);
        image.Apply();
        RenderTexture.active = previousActive;
        Object.DestroyImmediate(renderTexture);
        return image;
    }

    protected void Save(Texture2D image, string path)
    {
        string directory = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(directory))
        {
            Directory.CreateDirectory(directory);
        }
        File.WriteAllBytes(path, image.EncodeToPNG());
        logger.InfoFormat("Screenshot saved ({0}x{1}): {2}", image.width, image.height, path);
        Object.DestroyImmediate(image);
    }
}
