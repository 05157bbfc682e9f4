/*
 * Shows manual mod-install instructions, with a button that opens the manual mods folder and a
 * Continue button that releases input and returns the mod manager to its setup state.
 */
using UnityEngine;

public class ModManagerManualInstructionScreen : MenuScreen
{
    public Selectable OpenManualFolderButton;
    public Selectable ContinueButton;

    protected Selectable selectable;

    /// <summary>
    /// Static, so it survives this screen being recreated; it becomes true only once the entry
    /// transition completes.
    /// </summary>
    public static bool HasShownOnce = false;

    protected override void Awake()
    {
        base.Awake();

        selectable = GetComponent<Selectable>();

        OpenManualFolderButton.OnInteract += HandleOpenManualFolder;
        ContinueButton.OnInteract += HandleContinue;
    }

    public override void SetupSelection()
    {
        base.SetupSelection();
        selectable.Children = new Selectable[] { OpenManualFolderButton, ContinueButton };
        selectable.Init();

        KTInputManager.Instance.RootSelectable = this.GetComponent<Selectable>();
        KTInputManager.Instance.SelectRootDefault();
    }

    public override void EnterScreenComplete()
    {
        base.EnterScreenComplete();

        HasShownOnce = true;
    }

    protected bool HandleOpenManualFolder()
    {
        ModManagerHoldable.OpenModManualFolder();
        return false;
    }

    public override void ReleaseSelection()
    {
        base.ReleaseSelection();
        KTInputManager.Instance.RootSelectable = null;
    }

    protected bool HandleContinue()
    {
        // Input is released first so the root selectable does not outlive this screen.
        this.ReleaseSelection();
        SceneManager.Instance.ModManagerState.ReturnToSetupState();
        return false;
    }
}
