/*
 * A lazily created singleton that loads player settings from playerSettings.xml through
 * AbstractFileUtility. Initialize triggers the load, and the completion callback sets initialized.
 * Until then, PlayerSettings returns null. If the load reports failure, a new PlayerSettings with
 * its field defaults is saved and used. SavePlayerSettings writes the current object to the same
 * path without waiting for a result.
 */
using UnityEngine;
using log4net;
using Assets.Scripts.Platform;
using Assets.Scripts.Input;
using System;

namespace Assets.Scripts.Settings
{
	public class PlayerSettingsManager
	{

		public static readonly string PLAYER_SETTINGS_PATH = "playerSettings.xml";

		protected static PlayerSettingsManager instance;
		protected PlayerSettings playerSettings;
		protected bool initialized;
		protected static ILog logger = LogManager.GetLogger(typeof(PlayerSettingsManager));

		protected PlayerSettingsManager ()
		{
		}

		public static PlayerSettingsManager Instance
		{
			get{
				if (instance == null)
				{
					instance = new PlayerSettingsManager();
				}

				return instance;
			}
		}

		/// <summary>
		/// Returns null before the first load completes. During a reload, it returns the earlier
		/// object until the new one is assigned.
		/// </summary>
		public PlayerSettings PlayerSettings
		{
			get{
				if (this.initialized)
				{
					return playerSettings;
				}
				else
				{
					return null;
				}
			}
		}

		public bool Initialized
		{
			get{
				return initialized;
			}
		}

		public void Initialize()
		{
			if (this.initialized)
			{
				logger.DebugFormat("Already initialized, but loading PlayerSettings again as the user may have changed.");
			}

			// Initialized becomes true only here, after the load or the default-file save has
			// called back.
			LoadPlayerSettings(delegate {
				initialized = true;
				logger.Debug(PlayerSettings.ToString());
			});
		}

		protected void LoadPlayerSettings(Action onComplete)
		{
			AbstractFileUtility.Instance.LoadFile<PlayerSettings>(PlayerSettingsManager.PLAYER_SETTINGS_PATH, true, delegate(PlayerSettings tempSettings, bool loadedSettings) {
				if (loadedSettings)
				{
					playerSettings = tempSettings;

					if (onComplete != null)
					{
						onComplete();
					}
				}
				else
				{
					// The defaults come from PlayerSettings' field initializers. The callback runs
					// regardless of the save's success flag.
					playerSettings = new PlayerSettings();

					AbstractFileUtility.Instance.Save<PlayerSettings>(PLAYER_SETTINGS_PATH, playerSettings, true, delegate (bool success) {
						if (onComplete != null)
						{
							onComplete();
						}
					});
				}
			});
		}

		public void SavePlayerSettings()
		{
			logger.Info("Saving player settings.");
			AbstractFileUtility.Instance.Save<PlayerSettings>(PlayerSettingsManager.PLAYER_SETTINGS_PATH, this.playerSettings, true, null);
		}
	}
}
