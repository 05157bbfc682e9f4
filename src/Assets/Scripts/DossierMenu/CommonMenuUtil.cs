/*
 * Static menu actions that forward to the SceneManager and KTInputManager singletons and return a
 * bool, like the interact handlers the menus attach. They exit the game, return to setup, go back,
 * reset the room or return to the engagement screen.
 */
using UnityEngine;
using Assets.Scripts.VR;
using log4net;
using Assets.Scripts.Input;

namespace Assets.Scripts.DossierMenu
{
	public class CommonMenuUtil
	{
		protected static readonly ILog logger = LogManager.GetLogger(typeof(CommonMenuUtil));

		public static bool ReturnToLauncher()
		{
			logger.InfoFormat("ReturnToLauncher");
			SceneManager.Instance.Exit();
			return true;
		}

		public static bool RestartDemo()
		{
			logger.InfoFormat("RestartDemo");
			SceneManager.Instance.ReturnToSetupState();
			// Clears the input selection so nothing stays selected from the menu that was just
			// left.
			KTInputManager.Instance.ClearSelection();
			// The second screen manager is optional, so it is only told about the restart when one
			// exists.
			if (SecondScreenManager.Instance != null)
				SecondScreenManager.Instance.OnRestartDemo();
			return true;
		}

		public static bool Back()
		{
			KTInputManager.Instance.HandleCancel();
			return false;
		}

		public static bool ResetRoom()
		{
			// Release any holds on objects.
			if (KTInputManager.Instance.IsMotionControlMode())
			{
				KTInputManager.Instance.MotionControls.ReleaseObjects();
			}

			SceneManager.Instance.ResetRoom();
			return false;
		}

		public static bool ChangeUser()
		{
			SceneManager.Instance.FadeOutAndReturnToEngagementScreen(null);
			KTInputManager.Instance.ClearSelection();
			return false;
		}
	}
}
