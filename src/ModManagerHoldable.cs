using System.IO;
using UnityEngine;

/// <summary>
/// The mods brochure in the setup room: interacting with it leaves for the mod manager.
/// </summary>
public class ModManagerHoldable : MonoBehaviour
{
	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ModManagerHoldable));

	protected void Awake()
	{
		GetComponent<Selectable>().OnInteract += OpenModManager;
	}

	protected bool OpenModManager()
	{
		if (SceneManager.Instance == null || SceneManager.Instance.CurrentState != SceneManager.State.Setup)
		{
			return false;
		}
		logger.Info("Mods brochure: opening the mod manager.");
		SceneManager.Instance.EnterModManagerStateFromSetup();
		return true;
	}

	/// <summary>
	/// Opens the folder holding the manual built with the mods' pages, in the system's file browser.
	/// </summary>
	public static void OpenModManualFolder()
	{
		string manualFolder = Application.persistentDataPath + "/Manual";
		if (!Directory.Exists(manualFolder))
		{
			Directory.CreateDirectory(manualFolder);
		}
		logger.InfoFormat("Opening the manual folder \"{0}\".", manualFolder);
		Application.OpenURL("file:///" + manualFolder.Replace('\\', '/'));
	}
}
