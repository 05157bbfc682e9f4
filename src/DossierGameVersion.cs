/*
 * Writes the build version into the game version label when the object starts and passes it to
 * localization as the GAME_VERSION parameter.
 */
using UnityEngine;

/// <summary>
/// Applies the game version to the dossier menu pages
/// </summary>
public class DossierGameVersion : MonoBehaviour
{
    public TMPro.TextMeshPro BombManualVersionText;
    public TMPro.TextMeshPro GameVersionText;

    private void Start()
    {
        string version = Assets.Scripts.BuildInfoManager.Instance.BuildInfo.Version;
        GameVersionText.text = version;
        GameVersionText.gameObject.SetActive(true);

        // A null or empty version uses the not-available term as the parameter value, while the
        // raw version text above is still assigned.
        if (!string.IsNullOrEmpty(version))
        {
            Localization.SetParameter("GAME_VERSION", version, GameVersionText.gameObject);
        }
        else
        {
            Localization.SetParameter("GAME_VERSION", "Dossier/label_notAvailable", GameVersionText.gameObject);
        }
    }
}
