/*
 * Warns about mod risks before mods are turned on, with wording chosen by whether Steam services
 * are active. Enabling calls ModManager.EnableMods and continues to the mod manager loading
 * screen. Disabling, or cancelling from any selectable on the screen, calls ModManager.DisableMods
 * and leaves toward the setup state.
 */
using Assets.Scripts.Mods.Screens;
using Assets.Scripts.Mods;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Steam;
using Steamworks;

public class ModWarningScreen : MenuScreen
{
    public Selectable EnableModsButton;
    public Selectable DisableModsButton;
    public TMPro.TextMeshPro DescriptionText;

    protected string steamDescription =
"Mods are modifications to the game that are not created by the game's developers.\r\n\r\n" +
"Mods and their descriptions on the Steam Workshop\r\n may contain content that some players could find objectionable.\r\n\r\n" +
        "Mods can execute code with the same permissions as the game and can\r\naffect game performance or potentially even harm your computer.\r\n\r\n" +
        "Use at your own risk.";

    protected string nonSteamDescription =
        "Mods are modifications to the game that are not created by the game's developers.\r\n\r\n" +
        "Mods may contain content that some players find objectionable.\r\n\r\n" +
        "Mods can execute code with the same permissions as the game and can\r\naffect game performance or potentially even harm your computer.\r\n\r\n" +
        "Use at your own risk.";

    protected override void Awake()
    {
        base.Awake();

        EnableModsButton.OnInteract += this.EnableMods;
        DisableModsButton.OnInteract += this.DisableMods;

        // all buttons should be interpretted as cancel
        foreach (Selectable selectable in GetComponentsInChildren<Selectable>())
        {
            // Every child selectable, the enable button included, maps cancel to DisableMods, so
            // backing out can never turn mods on.
            selectable.OnCancel += this.DisableMods;
        }

        // Chosen once in Awake; the Steam wording additionally refers to descriptions on the Steam
        // Workshop.
        if (AbstractServices.Instance is ServicesSteam)
        {
            DescriptionText.text = steamDescription;
        }
        else
        {
            DescriptionText.text = nonSteamDescription;
        }
    }

    
    public override void SetupSelection()
    {
        base.SetupSelection();

        KTInputManager.Instance.RootSelectable = this.GetComponent<Selectable>();
        KTInputManager.Instance.SelectRootDefault();
    }

    public override void ReleaseSelection()
    {
        base.ReleaseSelection();
        KTInputManager.Instance.RootSelectable = null;
    }

    protected bool EnableMods()
    {
        logger.Info("EnableMods");

        ModManager.Instance.EnableMods();
        
        ModManagerScreenManager.Instance.OpenModManagerLoadingScreen();

        return false;
    }

    protected bool DisableMods()
    {
        logger.Info("DisableMods");

        ModManager.Instance.DisableMods();
        
        // Selection is released before leaving, and ExitToSetupState is passed to LeaveScreen.
        this.ReleaseSelection();
        this.LeaveScreen(SceneManager.Instance.ModManagerState.ExitToSetupState, true);

        return false;
    }
}
