/// <summary>
/// Runs one page of a general Workshop query for this app and turns every returned item into a
/// ModInfo through per-item worker components. QueryAll starts QueryAllRoutine, which requires
/// NotStarted, sends the query through SendQueryAllUGCRequest and waits until
/// OnQueryAllUGCCompleted stores the reply and sets GotQueryAllResults. On an OK reply with items,
/// it spawns one SteamWorkshopItemDetailsWorker per result index; each worker reports to
/// HandleGotDetails, which gathers results until all indices have answered. Complete then orders
/// the ModInfos by index, re-sorts them for vote-ranked queries, invokes OnRequestComplete,
/// releases the query handle and destroys the GameObject. A failed or empty reply goes straight to
/// Complete.
/// </summary>
public class SteamWorkshopQueryAllUGCRequest : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// The EResult of the page query itself, separate from the per-item codes gathered in
	/// queryResults.
	/// </summary>
	public Steamworks.EResult ParentQueryResult;

	public QueryAllUGCResultsHandler OnRequestComplete;

	public Steamworks.EUGCQuery QueryType;

	protected Steamworks.CallResult<Steamworks.SteamUGCQueryCompleted_t> onQueryAllUGCCallResultHandler;

	protected Steamworks.UGCQueryHandle_t ugcQueryAllHandle;

	protected SteamWorkshopQueryAllUGCRequest.State currentState;

	/// <summary>
	/// A copy of the completion struct, whose handle and result counts the routine, the workers and
	/// the completion check read later.
	/// </summary>
	protected Steamworks.SteamUGCQueryCompleted_t queryAllResult;

	/// <summary>
	/// Counts every worker callback, including those that bring no ModInfo, so completion does not
	/// depend on success.
	/// </summary>
	protected int numResponsesReceived;

	/// <summary>
	/// Keyed by result index, so Complete can restore query order no matter which order the workers
	/// finish in.
	/// </summary>
	protected System.Collections.Generic.Dictionary<uint, Assets.Scripts.Mods.ModInfo> modInfoResults;

	/// <summary>
	/// Per-item codes other than k_EResultNone, or the parent code alone when the page query fails.
	/// </summary>
	protected System.Collections.Generic.List<Steamworks.EResult> queryResults;

	protected enum State
	{
		NotInitialized,
		NotStarted,
		WaitingForResults,
		GotQueryAllResults,
		WaitingForWorkers,
		Complete
	}

	public SteamWorkshopQueryAllUGCRequest()
	{
	}

	public void Awake()
	{
		this.currentState = SteamWorkshopQueryAllUGCRequest.State.NotInitialized;
		this.modInfoResults = new System.Collections.Generic.Dictionary<uint, Assets.Scripts.Mods.ModInfo>();
		this.queryResults = new System.Collections.Generic.List<Steamworks.EResult>();
		this.ugcQueryAllHandle = Steamworks.UGCQueryHandle_t.Invalid;
		this.SetupSteamCallResultHandlers();
	}

	private void OnDestory()
	{
		if (this.currentState != SteamWorkshopQueryAllUGCRequest.State.NotInitialized)
		{
			this.onQueryAllUGCCallResultHandler.Dispose();
		}
	}

	public void QueryAll(Steamworks.EUGCQuery queryType, Steamworks.EUGCMatchingUGCType matchingType, System.Collections.Generic.List<string> requiredTags, uint startingIndex)
	{
		base.StartCoroutine(this.QueryAllRoutine(queryType, matchingType, requiredTags, startingIndex));
	}

	protected System.Collections.IEnumerator QueryAllRoutine(Steamworks.EUGCQuery queryType, Steamworks.EUGCMatchingUGCType matchingType, System.Collections.Generic.List<string> requiredTags, uint startingIndex)
	{
		// Any state other than NotStarted throws, making each instance single-use.
		if (this.currentState != SteamWorkshopQueryAllUGCRequest.State.NotStarted)
		{
			throw new System.Exception(string.Format("Tried to re-use a SteamWorkshopQueryAllUGCRequest! currentState={0}", this.currentState));
		}
		this.QueryType = queryType;
		this.SendQueryAllUGCRequest(queryType, matchingType, requiredTags, startingIndex);
		yield return new UnityEngine.WaitUntil(() => this.currentState == SteamWorkshopQueryAllUGCRequest.State.GotQueryAllResults);
		if (this.ParentQueryResult == Steamworks.EResult.k_EResultOK)
		{
			if (this.queryAllResult.m_unNumResultsReturned > 0u)
			{
				// The state moves to WaitingForWorkers before the first worker starts, so
				// HandleGotDetails can call Complete from there without a same-state exception.
				this.ChangeState(SteamWorkshopQueryAllUGCRequest.State.WaitingForWorkers);
				for (uint index = 0u; index < this.queryAllResult.m_unNumResultsReturned; index += 1u)
				{
					SteamWorkshopItemDetailsWorker worker = new UnityEngine.GameObject("worker").AddComponent<SteamWorkshopItemDetailsWorker>();
					// Workers are parented to this object, so Destroy in Complete also removes
					// them, because Unity destroys children with their parent.
					worker.transform.parent = base.transform;
					worker.OnRequestComplete += this.HandleGotDetails;
					// Each worker reads its result by index from the handle stored in the query
					// reply.
					base.StartCoroutine(worker.GetItemDetails(this.queryAllResult.m_handle, index, false));
					// Workers start one per frame instead of all in the same frame.
					yield return new UnityEngine.WaitForEndOfFrame();
				}
			}
			else
			{
				this.Complete();
			}
		}
		else
		{
			this.queryResults.Add(this.ParentQueryResult);
			this.Complete();
		}
		yield break;
	}

	protected void HandleGotDetails(Steamworks.EResult result, Assets.Scripts.Mods.ModInfo modInfo, uint index)
	{
		this.numResponsesReceived++;
		// The k_EResultNone code is not recorded; any other code, OK included, is added.
		if (result != Steamworks.EResult.k_EResultNone)
		{
			this.queryResults.Add(result);
		}
		if (modInfo != null)
		{
			// Dictionary.Add throws if the same index reports twice.
			this.modInfoResults.Add(index, modInfo);
		}
		// Completion fires when the callback count equals the number of results returned, e.g. the
		// 50th callback of a 50-item page.
		if (this.numResponsesReceived == this.queryAllResult.m_unNumResultsReturned)
		{
			this.Complete();
		}
	}

	protected void Complete()
	{
		this.ChangeState(SteamWorkshopQueryAllUGCRequest.State.Complete);
		if (this.OnRequestComplete != null)
		{
			// Sorting by the index key puts results that arrive as 2, 0, 1 back into the order 0,
			// 1, 2; indices without a ModInfo leave no gap.
			System.Collections.Generic.List<Assets.Scripts.Mods.ModInfo> orderedResults = System.Linq.Enumerable.ToList<Assets.Scripts.Mods.ModInfo>(System.Linq.Enumerable.Select<System.Collections.Generic.KeyValuePair<uint, Assets.Scripts.Mods.ModInfo>, Assets.Scripts.Mods.ModInfo>(System.Linq.Enumerable.OrderBy<System.Collections.Generic.KeyValuePair<uint, Assets.Scripts.Mods.ModInfo>, uint>(this.modInfoResults, (System.Collections.Generic.KeyValuePair<uint, Assets.Scripts.Mods.ModInfo> kvp) => kvp.Key), (System.Collections.Generic.KeyValuePair<uint, Assets.Scripts.Mods.ModInfo> kvp) => kvp.Value));
			if (this.QueryType == Steamworks.EUGCQuery.k_EUGCQuery_RankedByVote)
			{
				SteamWorkshopQueryAllUGCRequest.SortResultByVote(orderedResults);
			}
			this.OnRequestComplete(this.queryResults, this.queryAllResult.m_unTotalMatchingResults, orderedResults);
		}
		// Released only if a handle was created, then reset to Invalid so a later pass skips the
		// release.
		if (this.ugcQueryAllHandle != Steamworks.UGCQueryHandle_t.Invalid)
		{
			Steamworks.SteamUGC.ReleaseQueryUGCRequest(this.ugcQueryAllHandle);
			this.ugcQueryAllHandle = Steamworks.UGCQueryHandle_t.Invalid;
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	protected void SetupSteamCallResultHandlers()
	{
		if (this.currentState == SteamWorkshopQueryAllUGCRequest.State.NotInitialized)
		{
			this.onQueryAllUGCCallResultHandler = Steamworks.CallResult<Steamworks.SteamUGCQueryCompleted_t>.Create(new Steamworks.CallResult<Steamworks.SteamUGCQueryCompleted_t>.APIDispatchDelegate(this.OnQueryAllUGCCompleted));
			this.ChangeState(SteamWorkshopQueryAllUGCRequest.State.NotStarted);
		}
	}

	public void SendQueryAllUGCRequest(Steamworks.EUGCQuery queryType, Steamworks.EUGCMatchingUGCType matchingType, System.Collections.Generic.List<string> requiredTags, uint startingIndex)
	{
		Steamworks.AppId_t nAppId = Steamworks.SteamUtils.GetAppID();
		// Page size is 50, so startingIndex 120 gives 120 / 50 = 2, plus 1, which is page 3;
		// indices inside a page are not used as an offset.
		uint workshopPage = startingIndex / 50u + 1u;
		this.ugcQueryAllHandle = Steamworks.SteamUGC.CreateQueryAllUGCRequest(queryType, matchingType, Steamworks.AppId_t.Invalid, nAppId, workshopPage);
		Steamworks.SteamUGC.SetReturnChildren(this.ugcQueryAllHandle, true);
		Steamworks.SteamUGC.SetMatchAnyTag(this.ugcQueryAllHandle, true);
		Steamworks.SteamUGC.SetReturnLongDescription(this.ugcQueryAllHandle, true);
		// Null and empty tag entries add nothing, and a null list means no required tags.
		if (requiredTags != null)
		{
			for (int i = 0; i < requiredTags.Count; i++)
			{
				if (!string.IsNullOrEmpty(requiredTags[i]))
				{
					Steamworks.SteamUGC.AddRequiredTag(this.ugcQueryAllHandle, requiredTags[i]);
				}
			}
		}
		SteamWorkshopQueryAllUGCRequest.logger.InfoFormat("QueryAllUGC: Query: {0} Type: {1} WorkshopPage: {2} Tags: {3}", new object[]
		{
			queryType,
			matchingType,
			workshopPage,
			(requiredTags == null) ? string.Empty : string.Join(",", requiredTags.ToArray())
		});
		Steamworks.SteamAPICall_t hAPICall = Steamworks.SteamUGC.SendQueryUGCRequest(this.ugcQueryAllHandle);
		this.onQueryAllUGCCallResultHandler.Set(hAPICall, null);
		this.ChangeState(SteamWorkshopQueryAllUGCRequest.State.WaitingForResults);
	}

	protected void OnQueryAllUGCCompleted(Steamworks.SteamUGCQueryCompleted_t queryAllResult, bool failed)
	{
		SteamWorkshopQueryAllUGCRequest.logger.InfoFormat("OnQueryAllUGCCompleted() result: {0} failed: {1}", new object[]
		{
			queryAllResult.m_eResult,
			failed
		});
		this.ParentQueryResult = queryAllResult.m_eResult;
		this.queryAllResult = queryAllResult;
		this.ChangeState(SteamWorkshopQueryAllUGCRequest.State.GotQueryAllResults);
	}

	protected void ChangeState(SteamWorkshopQueryAllUGCRequest.State newState)
	{
		if (this.currentState == newState)
		{
			throw new System.Exception(string.Format("Tried to change to the same state! {0}", this.currentState));
		}
		this.currentState = newState;
	}

	protected static void SortResultByVote(System.Collections.Generic.List<Assets.Scripts.Mods.ModInfo> results)
	{
		// Orders items so that a higher net score (up minus down) comes first, and items with no
		// votes at all go last. When net scores tie, ties go in this order: fewer down votes
		// first, then a later LastUpdated, then Title ascending. For example, 3 up and 1 down
		// against 2 up and 0 down both net 2, so the item with 0 down votes comes first.
		results.Sort((Assets.Scripts.Mods.ModInfo a, Assets.Scripts.Mods.ModInfo b) => {
			int totalVotesA = a.SteamInfo.NumVotesUp + a.SteamInfo.NumVotesDown;
			int totalVotesB = b.SteamInfo.NumVotesUp + b.SteamInfo.NumVotesDown;
			int netScoreA = a.SteamInfo.NumVotesUp - a.SteamInfo.NumVotesDown;
			int netScoreB = b.SteamInfo.NumVotesUp - b.SteamInfo.NumVotesDown;
			if (netScoreA != netScoreB)
			{
				if (totalVotesA == 0)
				{
					return 1;
				}
				if (totalVotesB == 0)
				{
					return -1;
				}
				return netScoreB.CompareTo(netScoreA);
			}
			else
			{
				if (totalVotesA != totalVotesB)
				{
					if (totalVotesA == 0)
					{
						return 1;
					}
					if (totalVotesB == 0)
					{
						return -1;
					}
				}
				if (a.SteamInfo.NumVotesDown != b.SteamInfo.NumVotesDown)
				{
					return a.SteamInfo.NumVotesDown.CompareTo(b.SteamInfo.NumVotesDown);
				}
				int lastUpdatedComparison = b.SteamInfo.LastUpdated.CompareTo(a.SteamInfo.LastUpdated);
				if (lastUpdatedComparison != 0)
				{
					return lastUpdatedComparison;
				}
				return a.Title.CompareTo(b.Title);
			}
		});
	}

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SteamWorkshopQueryAllUGCRequest));
}
