using System;
using System.Collections.Generic;
using Assets.Scripts.Leaderboards;
using Assets.Scripts.Mods;
using Assets.Scripts.Services.Steam;
using InControl;
using log4net;

namespace Assets.Scripts.Services
{
	/// <summary>
	/// The platform's online services: the signed-in user, leaderboards and the mod workshop. This
	/// base answers as a PC without online services: one local user who is always signed in, no
	/// leaderboards and no workshop. A platform's services override what they offer.
	/// </summary>
	public abstract class AbstractServices
	{
		protected static ILog logger = LogManager.GetLogger(typeof(AbstractServices));

		/// <summary>The singleton instance.</summary>
		protected static AbstractServices instance;

		/// <summary>
		/// Answers waiting for the next OnUpdate, so a request is never answered from inside the
		/// call that made it.
		/// </summary>
		protected List<Action> pendingAnswers = new List<Action>();

		protected AbstractServices()
		{
			LeaderboardMediator = new LeaderboardMediator(this);
		}

		/// <summary>
		/// Gets the services of this platform: Steam's on PC.
		/// </summary>
		public static AbstractServices Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new ServicesSteam();
				}

				return instance;
			}
		}

		/// <summary>
		/// Sends leaderboard requests to ExecuteLeaderboardRequest one at a time.
		/// </summary>
		public LeaderboardMediator LeaderboardMediator { get; protected set; }

		/// <summary>
		/// Whether leaderboards show friends only rather than all players. Shared by every
		/// leaderboard page, so the choice carries across missions.
		/// </summary>
		public bool LeaderboardsShowFriends { get; set; }

		/// <summary>
		/// Called when a sign-in request completes, with whether a user is now signed in.
		/// </summary>
		public delegate void UserSignInCompleteEvent(bool gotNewUser);

		#region Life cycle

		/// <summary>
		/// Starts the services. Called on every load of the title screen; only the first call does
		/// anything.
		/// </summary>
		public virtual void Initialize()
		{
		}

		/// <summary>
		/// Called every frame by the scene's manager. Delivers the answers queued since the last
		/// call.
		/// </summary>
		public virtual void OnUpdate()
		{
			if (pendingAnswers.Count > 0)
			{
				List<Action> answers = new List<Action>(pendingAnswers);
				pendingAnswers.Clear();
				foreach (Action answer in answers)
				{
					answer();
				}
			}
		}

		/// <summary>
		/// Called once the user's settings, progression and stats have loaded, after sign-in.
		/// </summary>
		public virtual void UserLoadingComplete()
		{
			logger.Info("User loading complete.");
		}

		/// <summary>
		/// Called once the records and missions of the main scene have loaded.
		/// </summary>
		public virtual void OnDataLoaded()
		{
			logger.Info("Game data loaded.");
		}

		/// <summary>
		/// Called when the mod manager has loaded every enabled mod.
		/// </summary>
		public virtual void OnAllModsLoadComplete()
		{
			logger.Info("All mods loaded.");
		}

		#endregion

		#region Users

		/// <summary>
		/// Whether a user is signed in. A PC always has its local user.
		/// </summary>
		public virtual bool HasActiveUser()
		{
			return true;
		}

		/// <summary>
		/// Whether the given input device (null: any) may be used by the signed-in user. Any device
		/// of a PC belongs to its local user.
		/// </summary>
		public virtual bool IsInputDeviceValidForActiveUser(InputDevice device)
		{
			return HasActiveUser();
		}

		/// <summary>
		/// Asks for a user to sign in. A PC has no sign-in: its local user stays signed in.
		/// </summary>
		public virtual void RequestUserSignIn(UserSignInCompleteEvent onComplete)
		{
			if (onComplete != null)
			{
				onComplete(HasActiveUser());
			}
		}

		/// <summary>
		/// Shows the platform's profile of a leaderboard entry's user. Nothing to show without
		/// online services.
		/// </summary>
		public virtual void ShowUserInfo(LeaderboardEntry entry)
		{
			logger.InfoFormat("No user profile to show for {0}.", (entry == null) ? "(none)" : entry.Name);
		}

		#endregion

		#region Leaderboards

		/// <summary>Whether this platform has leaderboards at all.</summary>
		public virtual bool LeaderboardsSupported()
		{
			return false;
		}

		/// <summary>Whether the leaderboards can be reached now.</summary>
		public virtual bool LeaderboardsAvailable()
		{
			return false;
		}

		/// <summary>Whether leaderboards can be created by the game, as for mod missions.</summary>
		public virtual bool LeaderboardCreationSupported()
		{
			return false;
		}

		/// <summary>Whether both friends-only and all-player leaderboards can be shown.</summary>
		public virtual bool SupportsGlobalAndFriendsLeaderboards()
		{
			return false;
		}

		/// <summary>Whether a leaderboard row can be selected to show its user.</summary>
		public virtual bool SupportsLeaderboardNameSelection()
		{
			return false;
		}

		/// <summary>Whether ranks are shown as percentiles rather than places.</summary>
		public virtual bool UsePercentageRanks()
		{
			return false;
		}

		/// <summary>Whether unreported best scores are sent to the leaderboards at start-up.</summary>
		public virtual bool SupportsBulkLeaderboardSubmission()
		{
			return false;
		}

		/// <summary>Whether several scores can go in one bulk request.</summary>
		public virtual bool SupportsSingleBulkLeaderboardSubmissionRequest()
		{
			return false;
		}

		/// <summary>The most scores one bulk request may hold.</summary>
		public virtual int MaxSingleBulkLeaderboardSubmissionCount()
		{
			return 0;
		}

		/// <summary>
		/// Executes a leaderboard request from the mediator, answers it, then tells the mediator it
		/// is complete. Without leaderboards every request fails, on the next update.
		/// </summary>
		public virtual void ExecuteLeaderboardRequest(LeaderboardRequest request)
		{
			logger.InfoFormat("No leaderboards: failing the request for mission {0}.", request.MissionID);
			AnswerLater(() => FailLeaderboardRequest(request, false));
		}

		/// <summary>
		/// Answers a request with its failure and completes it.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="noConnection">Whether the failure came from the connection.</param>
		protected void FailLeaderboardRequest(LeaderboardRequest request, bool noConnection)
		{
			if (request is LeaderboardListRequest)
			{
				((LeaderboardListRequest)request).LeaderboardError(noConnection ? LeaderboardRequest.LEADERBOARD_ERROR_LOAD_NO_INTERNET : LeaderboardRequest.LEADERBOARD_ERROR_LOAD);
			}
			else if (request is LeaderboardSubmitRequest)
			{
				((LeaderboardSubmitRequest)request).LeaderboardError();
			}
			else if (request is LeaderboardBulkSubmitRequest)
			{
				((LeaderboardBulkSubmitRequest)request).SubmitComplete(new List<string>(((LeaderboardBulkSubmitRequest)request).MissionIDsToScores.Keys));
			}
			LeaderboardMediator.RequestComplete(request);
		}

		/// <summary>
		/// Queues an answer for the next OnUpdate.
		/// </summary>
		protected void AnswerLater(Action answer)
		{
			pendingAnswers.Add(answer);
		}

		#endregion

		#region Mods

		/// <summary>The source of the mods that these services provide.</summary>
		public virtual ModInfo.ModSourceEnum GetModSource()
		{
			return ModInfo.ModSourceEnum.Invalid;
		}

		/// <summary>Folders of the installed mods that these services provide.</summary>
		public virtual List<string> GetModFolders()
		{
			return new List<string>();
		}

		/// <summary>The mods the user is subscribed to, installed or not.</summary>
		public virtual List<ModInfo> GetSubscribedMods()
		{
			return new List<ModInfo>();
		}

		/// <summary>Whether these services offer a mod workshop.</summary>
		public virtual bool SupportsWorkshop()
		{
			return false;
		}

		#endregion
	}
}
