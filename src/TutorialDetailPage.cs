/*
 * Detail page for tutorial entries in the bomb binder. SetMission records the mission and its
 * table-of-contents index and page, shows its title, description and a photo material loaded from
 * resources with DefaultPhotoMaterial as fallback, and finishes with SetupSelectable on every
 * path. StartMission saves that index and page to SetupState and enters the unlock state that
 * matches the tutorial type.
 */
using log4net;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Missions;
using Assets.Scripts.Platform;
using DarkTonic.MasterAudio;
using Assets.Scripts.Input;
using System.IO;

public class TutorialDetailPage : DetailPage
{
    public Material DefaultPhotoMaterial;

    public GameObject Photo;

    public override void SetMission(Mission mission, Selectable parent, int curToCIndex, int curTOCPage)
    {
        this.currentMission = mission;
        this.currentTOCIndex = curToCIndex;
        this.currentTOCPage = curTOCPage;
        if (this.currentMission != null)
        {
            if (this.currentMission.IsTutorial)
            {
                this.TextTitle.SetTerm(this.currentMission.DisplayNameTerm);
                Localization.SetTerm(this.currentMission.DescriptionTerm, this.TextDescription.gameObject);
                // The path joins the platform resources path with the mission's PhotoMaterial;
                // Resources.Load returns null when nothing is found, which selects the default
                // material.
                Material loadedPhoto = Resources.Load<Material>(Path.Combine(AbstractPlatformUtil.Instance.GetResourcesPath(), mission.PhotoMaterial));
                if (loadedPhoto != null)
                {
                    Photo.GetComponent<Renderer>().sharedMaterial = loadedPhoto;
                }
                else
                {
                    Photo.GetComponent<Renderer>().sharedMaterial = DefaultPhotoMaterial;
                }
            }
            else
            {
                logger.Warn("Tried to show a non-tutorial with the tutorial detail page. Use the mission detail page instead.");
                ResetText();
            }
        }
        else
        {
            ResetText();
        }
        // Runs for null and non-tutorial missions too, so the selectable is set up in every case.
        SetupSelectable(parent);
    }

    protected override void ResetText()
    {
        base.ResetText();
        // The base reset runs first, then the title is replaced with the tutorial-not-found term.
        this.TextTitle.SetTerm("BombBinder/error_tutorialNotFound");
    }
    
    protected override bool StartMission()
    {
        if (this.currentMission != null)
        {
            MasterAudio.PlaySound3DAtTransformAndForget("menubuttonpressed", base.transform);
            KTInputManager.Instance.AddInteractionPunch(StartButton.transform.position, AbstractHapticUtil.HapticType.BombBinderButton);
            // The index and page are saved before the scene change, so SetupState holds the
            // position of the entry that was started.
            SetupState.LastBombBinderTOCIndex = currentTOCIndex;
            SetupState.LastBombBinderTOCPage = currentTOCPage;
            
            if (!this.currentMission.IsTutorial)
            {
                logger.Warn("Tried to launch a non-tutorial from the tutorial page. Use the mission detail page instead.");
            }

            if (this.currentMission != null && this.currentMission.IsTutorial)
            {
                // Only GameOverview and Controls have cases; any other tutorial type causes no
                // scene change.
                switch (this.currentMission.TutorialType)
                {
                    case TutorialTypeEnum.GameOverview:
                        SceneManager.Instance.EnterUnlockStateFromSetup(UnlockState.DisplayType.GameOverview);
                        break;
                    case TutorialTypeEnum.Controls:
                        SceneManager.Instance.EnterUnlockStateFromSetup(UnlockState.DisplayType.Controls);
                        break;
                }
            }
        }
        else
        {
            // A null mission only logs a warning and plays no sound or haptic feedback.
            logger.Warn("Mission is null, cannot start!");
        }

        return false;
    }
}
