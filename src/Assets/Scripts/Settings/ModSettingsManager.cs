/*
 * A lazily created singleton that loads mod settings from modSettings.xml through
 * AbstractFileUtility. When loading fails it writes a fresh default file instead. The initialized
 * flag is set only in the load callback, so ModSettings returns null until that callback has
 * fired. SaveModSettings writes the held object back to the same path and passes no completion
 * callback.
 */
using UnityEngine;
using log4net;
using Assets.Scripts.Platform;
using Assets.Scripts.Input;
using System;

namespace Assets.Scripts.Settings
{
	public class ModSettingsManager
	{

		public static readonly string MOD_SETTINGS_PATH = "modSettings.xml";

		protected static ModSettingsManager instance;
		protected ModSettings modSettings;
		protected bool initialized;
		protected static ILog logger = LogManager.GetLogger(typeof(ModSettingsManager));

		protected ModSettingsManager ()
		{
		}

		public static ModSettingsManager Instance
		{
			get{
				if (instance == null)
				{
					instance = new ModSettingsManager();
				}

				return instance;
			}
		}

		/// <summary>
		/// After the first load, a later Initialize leaves this returning the previous object until
		/// the reload replaces it.
		/// </summary>
		public ModSettings ModSettings
		{
			get{
				if (this.initialized)
				{
					return this.modSettings;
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
				logger.DebugFormat("Already initialized, but loading ModSettings again as the user may have changed.");
			}

			// The flag is set inside the callback, so Initialized stays false until the load, or
			// the fallback save, reports back.
			LoadModSettings(delegate {
				initialized = true;
				logger.Debug(ModSettings.ToString());
			});
		}

		protected void LoadModSettings(Action onComplete)
		{
			AbstractFileUtility.Instance.LoadFile<ModSettings>(ModSettingsManager.MOD_SETTINGS_PATH, true, delegate(ModSettings tempSettings, bool loadedSettings) {
				if (loadedSettings)
				{
					modSettings = tempSettings;

					if (onComplete != null)
					{
						onComplete();
					}
				}
				else
				{
					// On a failed load, an empty ModSettings is created and saved. onComplete runs
					// whatever the save's success value is, so initialization finishes even if the
					// write fails.
					this.modSettings = new ModSettings();

					AbstractFileUtility.Instance.Save<ModSettings>(MOD_SETTINGS_PATH, modSettings, true, delegate (bool success) {
						if (onComplete != null)
						{
							onComplete();
						}
					});
				}
			});
		}

		public void SaveModSettings()
		{
			logger.Info("Saving mod settings.");
			AbstractFileUtility.Instance.Save<ModSettings>(MOD_SETTINGS_PATH, this.modSettings, true, null);
		}
	}
}
