using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Leaderboards;
using Assets.Scripts.Mods;
using Assets.Scripts.Records;
using log4net;
using Steamworks;

namespace Assets.Scripts.Services.Steam
{
	/// <summary>
	/// Services of the Steam client: its signed-in user, one leaderboard per mission (named by the
	/// mission ID, scores in milliseconds left, higher is better) and the workshop. While the Steam
	/// client is not running, everything is answered as a PC without Steam (the base class).
	/// </summary>
	public class ServicesSteam : AbstractServices
	{
		protected new static ILog logger = LogManager.GetLogger(typeof(ServicesSteam));

		/// <summary>Length of the folder buffer asked of Steam for an item's install folder.</summary>
		protected const uint MAX_FOLDER_LENGTH = 1024;

		protected bool initialized;

		/// <summary>Leaderboard handles found so far, by mission ID.</summary>
		protected Dictionary<string, SteamLeaderboard_t> leaderboards = new Dictionary<string, SteamLeaderboard_t>();

		// The mediator runs one request at a time, so one call result of each kind is enough.
		protected CallResult<LeaderboardFindResult_t> findResult;
		protected CallResult<LeaderboardScoreUploaded_t> uploadResult;
		protected CallResult<LeaderboardScoresDownloaded_t> downloadResult;

		/// <summary>
		/// Whether the Steam client is running; the first use starts the Steam API.
		/// </summary>
		protected bool IsSteamRunning
		{
			get { return SteamManager.Initialized; }
		}

		public override void Initialize()
		{
			if (initialized)
			{
				return;
			}
			initialized = true;

			findResult = CallResult<LeaderboardFindResult_t>.Create();
			uploadResult = CallResult<LeaderboardScoreUploaded_t>.Create();
			downloadResult = CallResult<LeaderboardScoresDownloaded_t>.Create();

			if (IsSteamRunning)
			{
				logger.InfoFormat("Steam services started for user {0}.", SteamUser.GetSteamID());
			}
			else
			{
				logger.Info("The Steam client is not running: no leaderboards and no workshop.");
			}
		}

		#region Users

		public override void ShowUserInfo(LeaderboardEntry entry)
		{
			ulong steamID;
			if (IsSteamRunning && entry != null && ulong.TryParse(entry.UserID, out steamID))
			{
				SteamFriends.ActivateGameOverlayToUser("steamid", new CSteamID(steamID));
			}
			else
			{
				base.ShowUserInfo(entry);
			}
		}

		#endregion

		#region Leaderboards

		public override bool LeaderboardsSupported()
		{
			return IsSteamRunning;
		}

		public override bool LeaderboardsAvailable()
		{
			return IsSteamRunning;
		}

		public override bool LeaderboardCreationSupported()
		{
			return IsSteamRunning;
		}

		public override bool SupportsGlobalAndFriendsLeaderboards()
		{
			return IsSteamRunning;
		}

		public override bool SupportsLeaderboardNameSelection()
		{
			return IsSteamRunning;
		}

		public override bool SupportsBulkLeaderboardSubmission()
		{
			return IsSteamRunning;
		}

		public override void ExecuteLeaderboardRequest(LeaderboardRequest request)
		{
			if (!IsSteamRunning || !initialized)
			{
				base.ExecuteLeaderboardRequest(request);
			}
			else if (request is LeaderboardListRequest)
			{
				ExecuteListRequest((LeaderboardListRequest)request);
			}
			else if (request is LeaderboardSubmitRequest)
			{
				LeaderboardSubmitRequest submitRequest = (LeaderboardSubmitRequest)request;
				SubmitScore(submitRequest.MissionID, submitRequest.NewScore, (bool success, bool ioFailure) =>
				{
					if (success)
					{
						submitRequest.SubmitComplete();
					}
					else
					{
						submitRequest.LeaderboardError();
					}
					LeaderboardMediator.RequestComplete(submitRequest);
				});
			}
			else if (request is LeaderboardBulkSubmitRequest)
			{
				LeaderboardBulkSubmitRequest bulkRequest = (LeaderboardBulkSubmitRequest)request;
				SubmitNextOfBulk(bulkRequest, new List<string>(bulkRequest.MissionIDsToScores.Keys), new List<string>());
			}
			else
			{
				logger.ErrorFormat("Unknown leaderboard request type {0}.", request.GetType());
				LeaderboardMediator.RequestComplete(request);
			}
		}

		/// <summary>
		/// Submits the new score first if the request has one, then downloads the entries around the
		/// user (or the user's friends).
		/// </summary>
		protected void ExecuteListRequest(LeaderboardListRequest request)
		{
			if (request.SubmitScore)
			{
				if (!LeaderboardCommon.IsScoreValid(request.NewScore, request.MissionID))
				{
					logger.WarnFormat("Score {0} is not valid for mission {1}; not submitting it.", request.NewScore, request.MissionID);
					request.LeaderboardError(LeaderboardRequest.LEADERBOARD_ERROR_NO_SCORE);
					LeaderboardMediator.RequestComplete(request);
					return;
				}

				SubmitScore(request.MissionID, request.NewScore, (bool success, bool ioFailure) =>
				{
					if (success)
					{
						DownloadEntries(request);
					}
					else
					{
						request.LeaderboardError(ioFailure ? LeaderboardRequest.LEADERBOARD_ERROR_SUBMIT_NO_INTERNET : LeaderboardRequest.LEADERBOARD_ERROR_SUBMIT);
						LeaderboardMediator.RequestComplete(request);
					}
				});
			}
			else
			{
				DownloadEntries(request);
			}
		}

		/// <summary>
		/// Submits the scores of a bulk request one after the other, then reports the ones that
		/// failed.
		/// </summary>
		protected void SubmitNextOfBulk(LeaderboardBulkSubmitRequest request, List<string> remaining, List<string> failed)
		{
			if (remaining.Count == 0)
			{
				request.SubmitComplete(failed);
				LeaderboardMediator.RequestComplete(request);
				return;
			}

			string missionID = remaining[0];
			remaining.RemoveAt(0);
			SubmitScore(missionID, request.MissionIDsToScores[missionID], (bool success, bool ioFailure) =>
			{
				if (!success)
				{
					failed.Add(missionID);
				}
				SubmitNextOfBulk(request, remaining, failed);
			});
		}

		/// <summary>
		/// Uploads a score to the mission's leaderboard, keeping the user's best, and marks the
		/// mission's best record as submitted once the leaderboard took it.
		/// </summary>
		/// <param name="onComplete">Called with whether the score was taken, and whether the connection failed.</param>
		protected void SubmitScore(string missionID, int score, Action<bool, bool> onComplete)
		{
			if (!LeaderboardCommon.IsScoreValid(score, missionID))
			{
				logger.WarnFormat("Score {0} is not valid for mission {1}; not submitting it.", score, missionID);
				onComplete(false, false);
				return;
			}

			FindLeaderboard(missionID, LeaderboardCreationSupported(), (bool found, SteamLeaderboard_t leaderboard, bool findIOFailure) =>
			{
				if (!found)
				{
					logger.WarnFormat("No leaderboard for mission {0}; score not submitted.", missionID);
					onComplete(false, findIOFailure);
					return;
				}

				SteamAPICall_t call = SteamUserStats.UploadLeaderboardScore(leaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, new int[0], 0);
				uploadResult.Set(call, (LeaderboardScoreUploaded_t result, bool ioFailure) =>
				{
					bool success = !ioFailure && result.m_bSuccess != 0;
					if (success)
					{
						logger.InfoFormat("Submitted score {0} for mission {1}.", score, missionID);
						RecordManager.Instance.MarkSubmittedToLeaderboard(missionID, score);
					}
					else
					{
						logger.WarnFormat("Failed to submit score {0} for mission {1}.", score, missionID);
					}
					onComplete(success, ioFailure);
				});
			});
		}

		/// <summary>
		/// Downloads the entries of a list request and answers it. Entries around the user are
		/// asked for; a user not on the leaderboard gets its top entries instead.
		/// </summary>
		protected void DownloadEntries(LeaderboardListRequest request)
		{
			FindLeaderboard(request.MissionID, false, (bool found, SteamLeaderboard_t leaderboard, bool findIOFailure) =>
			{
				if (!found)
				{
					if (findIOFailure)
					{
						request.LeaderboardError(LeaderboardRequest.LEADERBOARD_ERROR_LOAD_NO_INTERNET);
					}
					else
					{
						// No leaderboard yet: nobody has a score for this mission.
						request.RecievedLeaderboard(new List<LeaderboardEntry>(), 0);
					}
					LeaderboardMediator.RequestComplete(request);
					return;
				}

				if (request.FriendsOnly)
				{
					Download(request, leaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends, 0, 0, false);
				}
				else
				{
					Download(request, leaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser,
						LeaderboardCommon.START_RANK_RELATIVE, LeaderboardCommon.START_RANK_RELATIVE + LeaderboardCommon.MAX_LEADERBOARD_ENTRIES_TO_SHOW - 1, true);
				}
			});
		}

		protected void Download(LeaderboardListRequest request, SteamLeaderboard_t leaderboard, ELeaderboardDataRequest dataRequest, int rangeStart, int rangeEnd, bool fallBackToTop)
		{
			SteamAPICall_t call = SteamUserStats.DownloadLeaderboardEntries(leaderboard, dataRequest, rangeStart, rangeEnd);
			downloadResult.Set(call, (LeaderboardScoresDownloaded_t result, bool ioFailure) =>
			{
				if (ioFailure)
				{
					request.LeaderboardError(LeaderboardRequest.LEADERBOARD_ERROR_LOAD_NO_INTERNET);
					LeaderboardMediator.RequestComplete(request);
					return;
				}

				if (result.m_cEntryCount == 0 && fallBackToTop)
				{
					Download(request, leaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, LeaderboardCommon.MAX_LEADERBOARD_ENTRIES_TO_SHOW, false);
					return;
				}

				CSteamID me = SteamUser.GetSteamID();
				List<LeaderboardEntry> entries = new List<LeaderboardEntry>(result.m_cEntryCount);
				for (int i = 0; i < result.m_cEntryCount; i++)
				{
					LeaderboardEntry_t steamEntry;
					if (SteamUserStats.GetDownloadedLeaderboardEntry(result.m_hSteamLeaderboardEntries, i, out steamEntry, new int[0], 0))
					{
						entries.Add(new LeaderboardEntry
						{
							Rank = steamEntry.m_nGlobalRank,
							Score = steamEntry.m_nScore,
							IsMe = steamEntry.m_steamIDUser == me,
							Name = SteamFriends.GetFriendPersonaName(steamEntry.m_steamIDUser) ?? string.Empty,
							UserID = steamEntry.m_steamIDUser.m_SteamID.ToString()
						});
					}
				}
				LeaderboardCommon.SortAndTrimEntries(entries);
				request.RecievedLeaderboard(entries, SteamUserStats.GetLeaderboardEntryCount(leaderboard));
				LeaderboardMediator.RequestComplete(request);
			});
		}

		/// <summary>
		/// Finds the mission's leaderboard, creating it when asked to.
		/// </summary>
		/// <param name="onComplete">Called with whether it was found, its handle, and whether the connection failed.</param>
		protected void FindLeaderboard(string missionID, bool create, Action<bool, SteamLeaderboard_t, bool> onComplete)
		{
			SteamLeaderboard_t leaderboard;
			if (leaderboards.TryGetValue(missionID, out leaderboard))
			{
				onComplete(true, leaderboard, false);
				return;
			}

			SteamAPICall_t call = create
				? SteamUserStats.FindOrCreateLeaderboard(missionID, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeTimeMilliSeconds)
				: SteamUserStats.FindLeaderboard(missionID);
			findResult.Set(call, (LeaderboardFindResult_t result, bool ioFailure) =>
			{
				bool found = !ioFailure && result.m_bLeaderboardFound != 0;
				if (found)
				{
					leaderboards[missionID] = result.m_hSteamLeaderboard;
				}
				onComplete(found, result.m_hSteamLeaderboard, ioFailure);
			});
		}

		#endregion

		#region Mods

		public override ModInfo.ModSourceEnum GetModSource()
		{
			return IsSteamRunning ? ModInfo.ModSourceEnum.SteamWorkshop : base.GetModSource();
		}

		public override bool SupportsWorkshop()
		{
			return IsSteamRunning;
		}

		/// <summary>
		/// Install folders of the subscribed workshop items that are installed.
		/// </summary>
		public override List<string> GetModFolders()
		{
			List<string> folders = new List<string>();
			if (!IsSteamRunning)
			{
				return folders;
			}

			foreach (PublishedFileId_t fileID in GetSubscribedItems())
			{
				if ((SteamUGC.GetItemState(fileID) & (uint)EItemState.k_EItemStateInstalled) == 0)
				{
					continue;
				}

				ulong sizeOnDisk;
				string folder;
				uint timeStamp;
				if (SteamUGC.GetItemInstallInfo(fileID, out sizeOnDisk, out folder, MAX_FOLDER_LENGTH, out timeStamp) && Directory.Exists(folder))
				{
					folders.Add(folder);
				}
			}
			return folders;
		}

		/// <summary>
		/// The subscribed workshop items whose details the workshop request manager has fetched.
		/// </summary>
		public override List<ModInfo> GetSubscribedMods()
		{
			List<ModInfo> mods = new List<ModInfo>();
			if (!IsSteamRunning || SteamWorkshopRequestManager.Instance == null)
			{
				return mods;
			}

			foreach (PublishedFileId_t fileID in GetSubscribedItems())
			{
				ModInfo modInfo = SteamWorkshopRequestManager.Instance.GetCachedModInfo(fileID.m_PublishedFileId);
				if (modInfo != null)
				{
					mods.Add(modInfo);
				}
			}
			return mods;
		}

		protected PublishedFileId_t[] GetSubscribedItems()
		{
			uint count = SteamUGC.GetNumSubscribedItems();
			PublishedFileId_t[] fileIDs = new PublishedFileId_t[count];
			count = SteamUGC.GetSubscribedItems(fileIDs, count);
			if (count < fileIDs.Length)
			{
				Array.Resize(ref fileIDs, (int)count);
			}
			return fileIDs;
		}

		#endregion
	}
}
