using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Services;
using log4net;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Leaderboards
{
	/// <summary>
	/// Submits the best score of every mission in the mission manager to the leaderboard, if no score has been registered yet.
	/// </summary>
	public class LeaderboardBulkSubmissionWorker
	{
		/// <summary>
		/// Logger for this class.
		/// </summary>
		protected static log4net.ILog logger = LogManager.GetLogger(typeof(LeaderboardBulkSubmissionWorker));

		/// <summary>
		/// A list of the mission ids that are waiting for the best score to be submitted about the leaderboard (if not already done so before).
		/// </summary>
		protected List<string> RemainingMissionIDs;

		/// <summary>
		/// Last non-bulk submit request.
		/// </summary>
		protected LeaderboardSubmitRequest lastRequest;

		/// <summary>
		/// Last bulk submit request.
		/// </summary>
		protected LeaderboardBulkSubmitRequest lastBulkRequest;

		/// <summary>
		/// Submits the best score of every mission in the mission manager to the leaderboard, if no score has been registered yet.
		/// </summary>
		public void SubmitAllUnreportedScores()
		{
			logger.Info("Submitting all unreported leaderboard scores.");
			// Null missions are dropped so the ID lookup never dereferences a destroyed or missing
			// asset.
			RemainingMissionIDs = Enumerable.Select<Mission, string>(Enumerable.Where<Mission>(MissionManager.Instance.MissionDB.Missions, (Mission x) => (UnityEngine.Object)(object)x != (UnityEngine.Object)null), (Mission x) => x.ID).ToList<string>();
			// Mod missions are queued by object name only when the platform can create
			// leaderboards, since their boards may not exist yet.
			if (AbstractServices.Instance.LeaderboardCreationSupported() && ModManager.Instance.AreModsEnabled())
			{
				foreach (ModMission modMission in ModManager.Instance.ModMissions)
				{
					RemainingMissionIDs.Add(((UnityEngine.Object)modMission).name);
				}
			}
			// Starts a chain: each completion handler calls back into MakeNextSubmitRequest until
			// the list is empty.
			MakeNextSubmitRequest();
		}

		/// <summary>
		/// Makes the next submit score request.
		/// </summary>
		protected void MakeNextSubmitRequest()
		{
			if (RemainingMissionIDs.Count > 0)
			{
				// Bulk mode is used only when the platform reports a positive batch size;
				// otherwise scores go one request at a time.
				if (AbstractServices.Instance.SupportsSingleBulkLeaderboardSubmissionRequest() && AbstractServices.Instance.MaxSingleBulkLeaderboardSubmissionCount() > 0)
				{
					Dictionary<string, int> scoresToSubmit = new Dictionary<string, int>(RemainingMissionIDs.Count);
					List<string> scannedMissionIDs = new List<string>(RemainingMissionIDs.Count);
					foreach (string missionID in RemainingMissionIDs)
					{
						// The cap counts only missions with unsent scores, so already-submitted
						// missions in the scan do not use up batch slots.
						if (scoresToSubmit.Count >= AbstractServices.Instance.MaxSingleBulkLeaderboardSubmissionCount())
						{
							break;
						}
						// Every scanned ID is removed afterwards, whether or not it had a score to
						// send, so it is never revisited.
						scannedMissionIDs.Add(missionID);
						GameRecord bestRecordForMission = RecordManager.Instance.GetBestRecordForMission(missionID);
						if (bestRecordForMission != null && !bestRecordForMission.SubmittedToLeaderboard)
						{
							scoresToSubmit.Add(missionID, bestRecordForMission.LeaderboardScore);
						}
					}
					foreach (string scannedMissionID in scannedMissionIDs)
					{
						RemainingMissionIDs.Remove(scannedMissionID);
					}
					// A batch with nothing to send ends the chain here, even if IDs remain; no
					// further request is made for them.
					if (scoresToSubmit.Count > 0)
					{
						lastBulkRequest = new LeaderboardBulkSubmitRequest(this, scoresToSubmit, userInteraction: false);
						lastBulkRequest.OnSubmitComplete += BulkRequest_OnSubmitComplete;
						AbstractServices.Instance.LeaderboardMediator.MakeRequest(lastBulkRequest);
					}
					else
					{
						logger.Info("MakeNextSubmitRequest (single bulk): Finished bulk submitting all unreported leaderboard scores.");
					}
				}
				else
				{
					// Takes from the end of the list so removal does not shift the remaining
					// entries.
					string missionID = RemainingMissionIDs[RemainingMissionIDs.Count - 1];
					RemainingMissionIDs.Remove(missionID);
					GameRecord bestRecordForMission = RecordManager.Instance.GetBestRecordForMission(missionID);
					if (bestRecordForMission != null && !bestRecordForMission.SubmittedToLeaderboard)
					{
						lastRequest = new LeaderboardSubmitRequest(this, missionID, bestRecordForMission.LeaderboardScore, userInteraction: false);
						lastRequest.OnLeaderboardError += Request_OnLeaderboardError;
						lastRequest.OnSubmitComplete += Request_OnSubmitComplete;
						AbstractServices.Instance.LeaderboardMediator.MakeRequest(lastRequest);
					}
					else
					{
						// Recurses once per mission with nothing to send; a long run of such
						// missions deepens the stack by that many frames.
						MakeNextSubmitRequest();
					}
				}
			}
			else
			{
				logger.Info("Finished submitting all unreported leaderboard scores.");
			}
		}

		/// <summary>
		/// Gets called when the request has completed.
		/// </summary>
		protected void Request_OnSubmitComplete()
		{
			Cleanup();
			MakeNextSubmitRequest();
		}

		/// <summary>
		/// Gets called when an error occurs with a leaderboard request.
		/// </summary>
		protected void Request_OnLeaderboardError()
		{
			// An error stops the chain: no further request is made, and the remaining IDs stay in
			// the list.
			Cleanup();
			logger.Warn("Failed to submit leaderboard score. Not continuing to submit any more.");
		}

		/// <summary>
		/// Gets called when a leaderboard bulk submission request has completed.
		/// </summary>
		/// <param name="failedMissionSubmitions">List of Mission IDs that failed to be submit.</param>
		protected void BulkRequest_OnSubmitComplete(List<string> failedMissionSubmitions)
		{
			logger.InfoFormat("BulkRequest_OnSubmitComplete: Finished bulk submitting unreported leaderboard scores with {0} failures.", failedMissionSubmitions.Count);
			// Failed IDs are only logged and counted; they are not re-queued.
			Cleanup();
			MakeNextSubmitRequest();
		}

		/// <summary>
		/// Cleans up this instance.
		/// </summary>
		protected void Cleanup()
		{
			// Handlers are detached before the reference is dropped so a late callback from an old
			// request cannot restart the chain.
			if (lastRequest != null)
			{
				lastRequest.OnLeaderboardError -= Request_OnLeaderboardError;
				lastRequest.OnSubmitComplete -= Request_OnSubmitComplete;
				lastRequest = null;
			}
			if (lastBulkRequest != null)
			{
				lastBulkRequest.OnSubmitComplete -= BulkRequest_OnSubmitComplete;
				lastBulkRequest = null;
			}
		}
	}
}
