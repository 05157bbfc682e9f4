/// <summary>
/// Collects the ids of the current user's favorited Workshop items for this app, one 50-item page
/// at a time, and delivers them in a single callback. QueryAllFavorites runs as a coroutine: it
/// requires NotStarted, moves to WaitingForResults, sends the first page and then waits. Each
/// page's reply reaches OnQueryUserUGCCompleted, which adds its results to numResultsReceived,
/// keeps matching ids, releases the page handle, and then either requests the next page or sets
/// GotQueryAllResults. That state lets the coroutine call Complete, which reports Result and the
/// favorites list and destroys the GameObject.
/// </summary>
public class SteamWorkshopQueryAllFavoritesRequest : UnityEngine.MonoBehaviour
{
	public Steamworks.EResult Result;

	public QueryAllFavoritesResultsHandler OnRequestComplete;

	protected Steamworks.CallResult<Steamworks.SteamUGCQueryCompleted_t> onQueryUserUGCCallResultHandler;

	protected Steamworks.UGCQueryHandle_t ugcQueryUserUGCHandle;

	protected SteamWorkshopQueryAllFavoritesRequest.State currentState;

	protected Steamworks.EUserUGCListSortOrder sortOrder;

	/// <summary>
	/// Both initializers are assigned again in Awake, so the values set there are the ones in
	/// effect.
	/// </summary>
	protected Steamworks.EUGCMatchingUGCType matchingType = Steamworks.EUGCMatchingUGCType.k_EUGCMatchingUGCType_All;

	protected Steamworks.EUserUGCList listType = Steamworks.EUserUGCList.k_EUserUGCList_Favorited;

	/// <summary>
	/// Filled across every page; created in Awake, so it is empty rather than null when no page
	/// matches.
	/// </summary>
	protected System.Collections.Generic.List<Steamworks.PublishedFileId_t> favorites;

	/// <summary>
	/// The running total of results returned by every page so far; it decides both the next page
	/// number and when querying stops.
	/// </summary>
	protected uint numResultsReceived;

	protected enum State
	{
		NotInitialized,
		NotStarted,
		WaitingForResults,
		GotQueryAllResults,
		Complete
	}

	public SteamWorkshopQueryAllFavoritesRequest()
	{
	}

	public void Awake()
	{
		// Awake resets all query state, so the object is ready for exactly one QueryAllFavorites
		// run.
		this.currentState = SteamWorkshopQueryAllFavoritesRequest.State.NotInitialized;
		this.favorites = new System.Collections.Generic.List<Steamworks.PublishedFileId_t>();
		this.ugcQueryUserUGCHandle = Steamworks.UGCQueryHandle_t.Invalid;
		this.numResultsReceived = 0u;
		this.matchingType = Steamworks.EUGCMatchingUGCType.k_EUGCMatchingUGCType_All;
		this.listType = Steamworks.EUserUGCList.k_EUserUGCList_Favorited;
		this.sortOrder = Steamworks.EUserUGCListSortOrder.k_EUserUGCListSortOrder_CreationOrderDesc;
		this.SetupSteamCallResultHandlers();
	}

	private void OnDestory()
	{
		if (this.currentState != SteamWorkshopQueryAllFavoritesRequest.State.NotInitialized)
		{
			this.onQueryUserUGCCallResultHandler.Dispose();
		}
	}

	public System.Collections.IEnumerator QueryAllFavorites()
	{
		// Any state other than NotStarted throws, so one instance serves a single query.
		if (this.currentState != SteamWorkshopQueryAllFavoritesRequest.State.NotStarted)
		{
			throw new System.Exception(string.Format("Tried to re-use a SteamWorkshopQueryAllFavoritesRequest! currentState={0}", this.currentState));
		}
		this.ChangeState(SteamWorkshopQueryAllFavoritesRequest.State.WaitingForResults);
		this.SendNextQueryUserUGCRequest();
		// WaitUntil polls the predicate each frame until the page chain in OnQueryUserUGCCompleted
		// sets GotQueryAllResults.
		yield return new UnityEngine.WaitUntil(() => this.currentState == SteamWorkshopQueryAllFavoritesRequest.State.GotQueryAllResults);
		this.Complete();
		yield break;
	}

	protected void Complete()
	{
		this.ChangeState(SteamWorkshopQueryAllFavoritesRequest.State.Complete);
		if (this.OnRequestComplete != null)
		{
			// The callback receives the list object that was filled, together with the EResult of
			// the last page.
			this.OnRequestComplete(this.Result, this.favorites);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	protected void SetupSteamCallResultHandlers()
	{
		if (this.currentState == SteamWorkshopQueryAllFavoritesRequest.State.NotInitialized)
		{
			this.onQueryUserUGCCallResultHandler = Steamworks.CallResult<Steamworks.SteamUGCQueryCompleted_t>.Create(new Steamworks.CallResult<Steamworks.SteamUGCQueryCompleted_t>.APIDispatchDelegate(this.OnQueryUserUGCCompleted));
			this.ChangeState(SteamWorkshopQueryAllFavoritesRequest.State.NotStarted);
		}
	}

	public void SendNextQueryUserUGCRequest()
	{
		Steamworks.AppId_t nAppId = Steamworks.SteamUtils.GetAppID();
		// Pages are numbered from 1 and hold 50 items: with 0 received this gives page 1, and with
		// 100 received it gives page 3.
		uint unPage = this.numResultsReceived / 50u + 1u;
		// Queries the list of the current user's account, with Invalid as the creator app and this
		// app's id as the consumer app.
		this.ugcQueryUserUGCHandle = Steamworks.SteamUGC.CreateQueryUserUGCRequest(Steamworks.SteamUser.GetSteamID().GetAccountID(), this.listType, this.matchingType, this.sortOrder, Steamworks.AppId_t.Invalid, nAppId, unPage);
		Steamworks.SteamUGC.SetMatchAnyTag(this.ugcQueryUserUGCHandle, true);
		Steamworks.SteamUGC.SetReturnLongDescription(this.ugcQueryUserUGCHandle, true);
		SteamWorkshopQueryAllFavoritesRequest.logger.InfoFormat("QueryUserUGC: List: {0} Matching: {1} Sort: {2} Page: {3}", new object[]
		{
			this.listType,
			this.matchingType,
			this.sortOrder,
			unPage
		});
		Steamworks.SteamAPICall_t hAPICall = Steamworks.SteamUGC.SendQueryUGCRequest(this.ugcQueryUserUGCHandle);
		this.onQueryUserUGCCallResultHandler.Set(hAPICall, null);
	}

	protected void OnQueryUserUGCCompleted(Steamworks.SteamUGCQueryCompleted_t queryUserUGCResult, bool failed)
	{
		SteamWorkshopQueryAllFavoritesRequest.logger.InfoFormat("OnQueryUserUGCCompleted() result: {0} failed: {1} totalResults: {2} resultsReturned: {3}", new object[]
		{
			queryUserUGCResult.m_eResult,
			failed,
			queryUserUGCResult.m_unTotalMatchingResults,
			queryUserUGCResult.m_unNumResultsReturned
		});
		this.Result = queryUserUGCResult.m_eResult;
		// The count grows even when the result is not OK, so the page number and the stopping
		// check below both use the reported count.
		this.numResultsReceived += queryUserUGCResult.m_unNumResultsReturned;
		if (this.Result == Steamworks.EResult.k_EResultOK)
		{
			Steamworks.SteamUGCDetails_t itemDetails = default(Steamworks.SteamUGCDetails_t);
			for (uint index = 0u; index < queryUserUGCResult.m_unNumResultsReturned; index += 1u)
			{
				Steamworks.SteamUGC.GetQueryUGCResult(queryUserUGCResult.m_handle, index, out itemDetails);
				// Only items typed Collection or Community are kept; other types are skipped but
				// still count toward numResultsReceived.
				if (itemDetails.m_eFileType == Steamworks.EWorkshopFileType.k_EWorkshopFileTypeCollection || itemDetails.m_eFileType == Steamworks.EWorkshopFileType.k_EWorkshopFileTypeCommunity)
				{
					this.favorites.Add(itemDetails.m_nPublishedFileId);
				}
			}
		}
		// Each page's handle is released once its results have been read and before the next page
		// creates a new handle.
		Steamworks.SteamUGC.ReleaseQueryUGCRequest(queryUserUGCResult.m_handle);
		// The running count is compared with the total reported by the latest page. For example, a
		// total of 120 is fetched as pages 1, 2 and 3 returning 50, 50 and 20.
		if (this.numResultsReceived >= queryUserUGCResult.m_unTotalMatchingResults)
		{
			this.ChangeState(SteamWorkshopQueryAllFavoritesRequest.State.GotQueryAllResults);
		}
		else
		{
			this.SendNextQueryUserUGCRequest();
		}
	}

	protected void ChangeState(SteamWorkshopQueryAllFavoritesRequest.State newState)
	{
		if (this.currentState == newState)
		{
			throw new System.Exception(string.Format("Tried to change to the same state! {0}", this.currentState));
		}
		this.currentState = newState;
	}

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SteamWorkshopQueryAllFavoritesRequest));
}
