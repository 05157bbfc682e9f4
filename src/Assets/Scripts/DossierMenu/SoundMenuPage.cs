/*
 * Sound page with music and SFX volume buttons that are assigned from the scene, plus a spawned
 * Back entry moved onto the BackEntryTransform marker. Each button steps its volume by
 * VOLUME_STEP_SIZE within 0..100, applies it through SceneManager, updates the percentage texts
 * and gives sound and haptic feedback. As on the options page, settingsChanged defers saving until
 * OnExit.
 */
using Assets.Scripts.Input;
using Assets.Scripts.Settings;

using DarkTonic.MasterAudio;

using System.Linq;

using UnityEngine;

namespace Assets.Scripts.DossierMenu
{
	public class SoundMenuPage : MenuPage
	{
		public static readonly int VOLUME_STEP_SIZE = 10;

		public MenuEntry MusicEntryLeft;

		public TMPro.TextMeshPro MusicValue;

		public MenuEntry MusicEntryRight;

		public MenuEntry SfxEntryLeft;

		public TMPro.TextMeshPro SfxValue;

		public MenuEntry SfxEntryRight;

		public Transform BackEntryTransform;

		protected MenuEntry BackEntry;

		protected bool settingsChanged;

		public override void Initialize()
		{
			base.Initialize();
			menuTerm = "Dossier/title_sound";
			UpdateVolumeText();
		}

		/// <summary>
		/// The four volume buttons already exist in the scene, so only their handlers are added
		/// here. Their order, left then right for each volume, makes them the two columns of the
		/// grid.
		/// </summary>
		public override void CreateEntries()
		{
			entryList = new System.Collections.Generic.List<MenuEntry>();
			MusicEntryLeft.OnInteract += DecreaseMusicVolume;
			entryList.Add(MusicEntryLeft);
			MusicEntryRight.OnInteract += IncreaseMusicVolume;
			entryList.Add(MusicEntryRight);
			SfxEntryLeft.OnInteract += DecreaseSFXVolume;
			entryList.Add(SfxEntryLeft);
			SfxEntryRight.OnInteract += IncreaseSFXVolume;
			entryList.Add(SfxEntryRight);
			BackEntry = AddEntry("Back", "General/menu_back", BackDelegate);
		}

		/// <summary>
		/// Replaces the base stacking because this page's layout is fixed in the scene. Only Back
		/// is moved, onto the marker, and the marker object is then destroyed.
		/// </summary>
		protected override void PositionEntries()
		{
			BackEntry.transform.localPosition = BackEntryTransform.localPosition;
			BackEntry.transform.localRotation = BackEntryTransform.localRotation;
			Object.Destroy(BackEntryTransform.gameObject);
		}

		/// <summary>
		/// Uses a fixed two-column grid filled row-major from entryList, so Music left and right
		/// form the first row and SFX left and right the second. The array has one slot beyond the
		/// visible count, and BackEntry takes that last slot. Every slot is filled, so Parent is
		/// set without a null check.
		/// </summary>
		protected override void SetupSelectionHierarchy()
		{
			int visibleEntryCount = entryList.Where((MenuEntry x) => !x.IsHidden).Count();
			selectable.Children = new Selectable[visibleEntryCount + 1];
			selectable.ChildRowLength = 2;
			int childIndex = 0;
			foreach (MenuEntry entry in entryList)
			{
				if (!entry.IsHidden)
				{
					selectable.Children[childIndex++] = entry.GetComponent<Selectable>();
				}
			}
			selectable.Children[selectable.Children.Length - 1] = BackEntry.GetComponent<Selectable>();
			Selectable[] children = selectable.Children;
			foreach (Selectable child in children)
			{
				child.Parent = this.selectable;
			}
			this.selectable.Init();
			if (KTInputManager.Instance.IsMotionControlMode())
			{
				this.selectable.OnDrillTo();
			}
		}

		/// <summary>
		/// Steps by 10 and clamps to 0..100, so 95 increased gives 100 and 5 decreased gives 0. All
		/// four handlers call UpdateSoundSettings with menuMusicOnly set. The haptic punch is
		/// placed at the pressed button.
		/// </summary>
		protected bool DecreaseMusicVolume()
		{
			logger.InfoFormat("DecreaseMusicVolume");
			PlayerSettingsManager.Instance.PlayerSettings.MusicVolume = Mathf.Clamp(PlayerSettingsManager.Instance.PlayerSettings.MusicVolume - VOLUME_STEP_SIZE, 0, 100);
			SceneManager.Instance.UpdateSoundSettings(menuMusicOnly: true);
			settingsChanged = true;
			UpdateVolumeText();
			MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", base.transform);
			KTInputManager.Instance.AddInteractionPunch(MusicEntryLeft.transform.position, AbstractHapticUtil.HapticType.DossierPress, 1f, 0.75f, 0.3f);
			return false;
		}

		protected bool IncreaseMusicVolume()
		{
			logger.InfoFormat("IncreaseMusicVolume");
			PlayerSettingsManager.Instance.PlayerSettings.MusicVolume = Mathf.Clamp(PlayerSettingsManager.Instance.PlayerSettings.MusicVolume + VOLUME_STEP_SIZE, 0, 100);
			SceneManager.Instance.UpdateSoundSettings(menuMusicOnly: true);
			settingsChanged = true;
			UpdateVolumeText();
			MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", base.transform);
			KTInputManager.Instance.AddInteractionPunch(MusicEntryRight.transform.position, AbstractHapticUtil.HapticType.DossierPress, 1f, 0.75f, 0.3f);
			return false;
		}

		protected bool DecreaseSFXVolume()
		{
			logger.InfoFormat("DecreaseSFXVolume");
			PlayerSettingsManager.Instance.PlayerSettings.SFXVolume = Mathf.Clamp(PlayerSettingsManager.Instance.PlayerSettings.SFXVolume - VOLUME_STEP_SIZE, 0, 100);
			SceneManager.Instance.UpdateSoundSettings(menuMusicOnly: true);
			settingsChanged = true;
			UpdateVolumeText();
			MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", base.transform);
			KTInputManager.Instance.AddInteractionPunch(SfxEntryLeft.transform.position, AbstractHapticUtil.HapticType.DossierPress, 1f, 0.75f, 0.3f);
			return false;
		}

		protected bool IncreaseSFXVolume()
		{
			logger.InfoFormat("IncreaseSFXVolume");
			PlayerSettingsManager.Instance.PlayerSettings.SFXVolume = Mathf.Clamp(PlayerSettingsManager.Instance.PlayerSettings.SFXVolume + VOLUME_STEP_SIZE, 0, 100);
			SceneManager.Instance.UpdateSoundSettings(menuMusicOnly: true);
			settingsChanged = true;
			UpdateVolumeText();
			MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", base.transform);
			KTInputManager.Instance.AddInteractionPunch(SfxEntryRight.transform.position, AbstractHapticUtil.HapticType.DossierPress, 1f, 0.75f, 0.3f);
			return false;
		}

		/// <summary>
		/// Shows the stored volumes as percentages, so 70 becomes "70%". Initialize calls this so
		/// the texts are right before any input.
		/// </summary>
		protected void UpdateVolumeText()
		{
			MusicValue.text = string.Format("{0}%", PlayerSettingsManager.Instance.PlayerSettings.MusicVolume);
			SfxValue.text = string.Format("{0}%", PlayerSettingsManager.Instance.PlayerSettings.SFXVolume);
		}

		/// <summary>
		/// Saves once on leaving, and only when a volume changed.
		/// </summary>
		protected override bool OnExit()
		{
			if (settingsChanged)
			{
				settingsChanged = false;
				PlayerSettingsManager.Instance.SavePlayerSettings();
			}
			return base.OnExit();
		}
	}
}
