using System;
using System.Collections.Generic;
using Assets.Scripts.Platform;
using I2.Loc;
using UnityEngine;

/// <summary>
/// An interface wrapper for our localization provider I2.
/// Used to tell our I2 Localization what to do in the hard way - as I2 is a 3rd party product.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager Instance;
    private List<GameObject> sources;

    protected static string LOCALIZATION_PATH = "language";

    private void Awake()
    {
        // Keeps a single instance across scene loads; later copies destroy their whole GameObject.
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            this.sources = new List<GameObject>();
            // Hooked only on the instance that survives, so the handler is subscribed once.
            I2.Loc.LocalizationManager.OnLocalizeEvent += Localization.HandleOnLocalizeEvent;
            gameObject.AddComponent<KTI2LocGlobalParameters>();
        }
    }

    private void Start()
    {
        if (AbstractPlatformUtil.Instance.IsLoadingLanguagesFromFileSupported())
        {
            LoadExternalLanguages();
        }
    }

    /// <summary>
    /// Creates and Adds a new Language source in a new GameObject to the localization Sources available to the game.
    /// </summary>
    /// <returns>Returns the sourceData that was added.</returns>
    public LanguageSourceData CreateAndAddLanguageSource(string name)
    {
        GameObject sourceGo = new GameObject(name);
        LanguageSource source = sourceGo.AddComponent<LanguageSource>();
        // Sources are parented under the manager, so they survive scene loads with it.
        source.transform.parent = transform;
        this.sources.Add(sourceGo);
        I2.Loc.LocalizationManager.AddSource(source.mSource);
        return source.mSource;
    }

    /// <summary>
    /// Create Branches for each external language found in the folder: language/
    /// </summary>
    public static void LoadExternalLanguages()
    {
        // Relative path, resolved against the process working directory.
        if (System.IO.Directory.Exists(LOCALIZATION_PATH))
        {
            string[] directories = System.IO.Directory.GetDirectories(LOCALIZATION_PATH);
            for (int i = 0; i < directories.Length; i++)
                LoadLanguageFromCSV(directories[i]);
        }
    }

    /// <summary>
    /// Read a CSV file into SourceData and then derives new langauge sources from this.
    /// </summary>
    /// <param name="path"></param>
    protected static void LoadLanguageFromCSV(string path)
    {
        string filePath = path + "/Localization.csv";            // CSV file with Terms and translations.
        string csvString = LocalizationReader.ReadCSVfile(filePath, System.Text.Encoding.UTF8);

        // The source is named after the parent of the language folder, so every language source
        // gets the same name.
        string fileFolder = System.IO.Path.GetDirectoryName(path);
        LanguageSourceData newSourceData = Instance.CreateAndAddLanguageSource(fileFolder);
        newSourceData.Assets = new List<UnityEngine.Object>();

        // The empty first argument is the sheet name, so terms are imported without a category
        // prefix.
        newSourceData.Import_CSV(string.Empty, csvString, eSpreadsheetUpdateMode.Replace, ',');

        I2.Loc.LocalizationManager.LocalizeAll(false);

        // GetDirectoryName of "path/" returns the path itself, so the suffix is "_" plus the whole
        // folder path, for example "_language/de".
        string imageSuffix = "_" + System.IO.Path.GetDirectoryName(path + "/");

        TermData term = newSourceData.AddTerm("imageSuffix");
        term.Languages[0] = imageSuffix;

        LoadImages(path, imageSuffix, newSourceData);
        // Must run after the CSV import so that imported texture terms get the suffix matching the
        // names given to the loaded textures.
        AddSuffixToImages(imageSuffix, newSourceData);
    }

    // Adds + and the language name (_de, _es etc) to all added images. 
    // So when the localized version is asked for, the correct Language will be loaded.
    private static void AddSuffixToImages(string suffix, LanguageSourceData sourceData)
    {
        List<string> terms = sourceData.GetTermsList();
        foreach (var term in terms)
        {
            TermData td = sourceData.GetTermData(term, false);
            if (td.TermType == eTermType.Texture)
            {
                // Appends the suffix to the first language's value only.
                td.Languages[0] += suffix;
            }
        }
    }

    // Load the images, for each sourceData 
    protected static void LoadImages(string path, string suffix, LanguageSourceData sourceData)
    {
        string[] files = System.IO.Directory.GetFiles(path);
        foreach (var file in files)
        {
            // Only import png's as only alpha textures import correctly in Unity.
            // Unity imports all other filetypes possible in images as regular textures.
            if (file.EndsWith(".png"))
            {
                string name = System.IO.Path.GetFileNameWithoutExtension(file);
                // The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded
                // image.
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(System.IO.File.ReadAllBytes(file));
                // Named with the same suffix that AddSuffixToImages appends to texture terms, so
                // the translated names match these assets.
                tex.name = name + suffix;
                sourceData.AddAsset(tex);
            }
        }
    }
}
