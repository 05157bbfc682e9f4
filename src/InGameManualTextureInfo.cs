/*
 * Asset that records a language code plus manual version and revision strings.
 */
using UnityEngine;

public class InGameManualTextureInfo : ScriptableObject {

    public string LanguageCode;
    public string ManualVersion;
    public string ManualRevision;

}
