using System;
using Assets.Scripts.Platform;
using log4net;

namespace Assets.Scripts.UserManagement
{
	/// <summary>
	/// Keeps the current user and takes the game back to the engagement (title) screen when asked,
	/// as for a change of user or language. On PC the user is the one local user and never changes.
	/// </summary>
	public class UserManager
	{
		protected static ILog logger = LogManager.GetLogger(typeof(UserManager));

		/// <summary>
		/// The first scene, which starts the title screen again.
		/// </summary>
		public static readonly string ENGAGEMENT_SCENE = "preloaderScene";

		/// <summary>
		/// Raised with the new user when the current user changes.
		/// </summary>
		public static event UserEvent OnUserChanged;

		/// <summary>
		/// Raised with the current user when its name or picture changes.
		/// </summary>
		public static event UserEvent OnUserPropertiesChanged;

		public delegate void UserEvent(User user);

		protected UserManager()
		{
		}

		/// <summary>The singleton instance.</summary>
		protected static UserManager instance;

		/// <summary>
		/// Gets the instance, created with the local user on first use.
		/// </summary>
		public static UserManager Instance
		{
			get
			{
				Initialize();
				return instance;
			}
		}

		/// <summary>
		/// Gets the signed-in user.
		/// </summary>
		public User CurrentUser { get; protected set; }

		/// <summary>
		/// Whether a return to the engagement screen waits for the scene being loaded.
		/// </summary>
		public bool IsReturnToEngagementPending { get; protected set; }

		/// <summary>
		/// Creates the instance with the local user. Called on every load of the title screen; only
		/// the first call does anything.
		/// </summary>
		public static void Initialize()
		{
			if (instance == null)
			{
				instance = new UserManager();
				instance.SetCurrentUser(new User(Environment.UserName));
			}
		}

		/// <summary>
		/// Takes the game back to the engagement screen: at once, or after the scene being loaded if
		/// a load is running. Nothing to do while the engagement screen is waiting for the user.
		/// </summary>
		public void RequestReturnToEngagementScreen()
		{
			if (LoadingManager.IsAwaitingUserAtEngagementScreen)
			{
				logger.Debug("Return to engagement requested while already at the engagement screen.");
				return;
			}

			AbstractSceneLoader sceneLoader = GetSceneLoader();
			if (sceneLoader != null && sceneLoader.IsLoading)
			{
				logger.Debug("Return to engagement requested during a scene load; it will happen when the load completes.");
				IsReturnToEngagementPending = true;
			}
			else
			{
				DoReturnToEngagement();
			}
		}

		/// <summary>
		/// Loads the engagement screen now.
		/// </summary>
		public void DoReturnToEngagement()
		{
			IsReturnToEngagementPending = false;
			logger.Info("Returning to the engagement screen.");

			AbstractSceneLoader sceneLoader = GetSceneLoader();
			if (sceneLoader != null)
			{
				sceneLoader.LoadScene(ENGAGEMENT_SCENE);
			}
			else
			{
				UnityEngine.SceneManagement.SceneManager.LoadScene(ENGAGEMENT_SCENE);
			}
		}

		protected void SetCurrentUser(User user)
		{
			CurrentUser = user;
			logger.InfoFormat("Current user: {0}", (user == null) ? "(none)" : user.Name);
			if (OnUserChanged != null)
			{
				OnUserChanged(user);
			}
		}

		protected static AbstractSceneLoader GetSceneLoader()
		{
			if (AbstractPlatformUtil.Instance == null)
			{
				return null;
			}
			return AbstractPlatformUtil.Instance.GetSceneLoader();
		}
	}
}
