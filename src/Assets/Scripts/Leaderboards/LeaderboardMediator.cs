using Assets.Scripts.Services;
using log4net;
using System.Collections.Generic;

namespace Assets.Scripts.Leaderboards
{
	/// <summary>
	/// Synchrnoizes leaderboard requests to go out one at a time.
	/// </summary>
	public class LeaderboardMediator
	{
		protected static log4net.ILog logger = LogManager.GetLogger(typeof(LeaderboardMediator));

		/// <summary>
		/// When set, new requests are dropped rather than queued; queued and running ones continue.
		/// </summary>
		public bool DisableLeaderboardRequests;

		protected AbstractServices services;
		protected Queue<LeaderboardRequest> requests;
		protected LeaderboardRequest currentRequest;

		public LeaderboardMediator(AbstractServices services)
		{
			this.services = services;
			requests = new Queue<LeaderboardRequest>();
		}

		/// <summary>
		/// Adds a request to the queue, which will be executed sometime.
		/// </summary>
		/// <param name="request"></param>
		public void MakeRequest(LeaderboardRequest request)
		{
			if (DisableLeaderboardRequests)
				return;

			requests.Enqueue(request);
			// Runs the request at once only if nothing else is in flight; otherwise it waits its
			// turn in the queue.
			TryExecuteRequest();
		}

		/// <summary>
		/// Ignores all responses for a given caller.
		/// </summary>
		/// <param name="caller"></param>
		public void IgnoreAllResponses(object caller)
		{
			// Requests are not removed, only muted, so the queue order and the one-at-a-time rule
			// stay intact.
			if (currentRequest != null && currentRequest.Caller == caller)
				currentRequest.IgnoreResponse();

			foreach (LeaderboardRequest request in requests)
				if (request.Caller == caller)
					request.IgnoreResponse();
		}

		/// <summary>
		/// Notifies the mediator that the request has completed.
		/// </summary>
		/// <param name="request"></param>
		public void RequestComplete(LeaderboardRequest request)
		{
			// Only completing the current request frees the slot; a queued request completed early
			// is muted but still runs later.
			if (currentRequest == request)
			{
				currentRequest = null;
			}
			else
			{
				logger.Error("Trying to complete leaderboard request, but the request is not the current request!");
				foreach (LeaderboardRequest req in requests)
				{
					if (req == request)
					{
						req.IgnoreResponse();
					}
				}
			}

			// Called on both branches so the queue keeps advancing.
			TryExecuteRequest();
		}

		/// <summary>
		/// Tries to execute the next request.
		/// </summary>
		protected void TryExecuteRequest()
		{
			if (currentRequest == null && requests.Count > 0)
			{
				currentRequest = requests.Dequeue();
				// A null request takes the current slot with nothing executed; since nothing will
				// complete it, the queue stops there.
				if (currentRequest != null)
					services.ExecuteLeaderboardRequest(currentRequest);
			}
		}
	}
}
