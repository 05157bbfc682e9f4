/// <summary>
/// Fetches the Workshop details of one published file and turns them into a ModInfo through a
/// single worker, reporting once. GetModInfo is a coroutine: it stores the id, requires NotStarted
/// and calls MakeDetailsRequest, which builds a details query for that one id, sends it and moves
/// to WaitingForDetails. OnDetailsRetrieved stores the EResult and sets GotDetails, which resumes
/// the coroutine. On OK, it spawns a SteamWorkshopItemDetailsWorker wired to Complete and runs it
/// on result index 0; otherwise it calls Complete directly with no ModInfo. Complete invokes
/// OnRequestComplete, releases the query handle and destroys the GameObject.
/// </summary>
public class SteamWorkshopQueryUGCDetailsRequest : UnityEngine.MonoBehaviour
{
	public Steamworks.EResult Result;

	public QueryUGCDetailsResultsHandler OnRequestComplete;

	protected Steamworks.CallResult<Steamworks.SteamUGCQueryCompleted_t> onQueryDetailsUGCCallResultHandler;

	protected Steamworks.UGCQueryHandle_t ugcQueryDetailsHandle;

	/// <summary>
	/// Used by the query, by log lines and by the worker's name.
	/// </summary>
	protected Steamworks.PublishedFileId_t fileID;

	protected SteamWorkshopQueryUGCDetailsRequest.State currentState;

	protected enum State
	{
		NotInitialized,
		NotStarted,
		/// <summary>
		/// GotDetails only unblocks the coroutine; WaitingForWorker then guards the hand-off to the
		/// worker.
		/// </summary>
		WaitingForDetails,
		GotDetails,
		WaitingForWorker,
		Complete
	}

	public SteamWorkshopQueryUGCDetailsRequest()
	{
	}

	public void Awake()
	{
		this.currentState = SteamWorkshopQueryUGCDetailsRequest.State.NotInitialized;
		this.SetupSteamCallResultHandlers();
	}

	private void OnDestory()
	{
		// The handler exists only once setup has moved the state past NotInitialized.
		if (this.currentState != SteamWorkshopQueryUGCDetailsRequest.State.NotInitialized)
		{
			this.onQueryDetailsUGCCallResultHandler.Dispose();
		}
	}

	protected void SetupSteamCallResultHandlers()
	{
		if (this.currentState == SteamWorkshopQueryUGCDetailsRequest.State.NotInitialized)
		{
			this.onQueryDetailsUGCCallResultHandler = Steamworks.CallResult<Steamworks.SteamUGCQueryCompleted_t>.Create(new Steamworks.CallResult<Steamworks.SteamUGCQueryCompleted_t>.APIDispatchDelegate(this.OnDetailsRetrieved));
			this.ChangeState(SteamWorkshopQueryUGCDetailsRequest.State.NotStarted);
		}
	}

	public System.Collections.IEnumerator GetModInfo(Steamworks.PublishedFileId_t fileID)
	{
		// The id is stored before the state check, so a rejected reuse still overwrites it before
		// throwing.
		this.fileID = fileID;
		if (this.currentState != SteamWorkshopQueryUGCDetailsRequest.State.NotStarted)
		{
			throw new System.Exception(string.Format("Tried to re-use a SteamWorkshopQueryUGCDetailsRequest! currentState={0}", this.currentState));
		}
		this.MakeDetailsRequest();
		yield return new UnityEngine.WaitUntil(() => this.currentState == SteamWorkshopQueryUGCDetailsRequest.State.GotDetails);
		if (this.Result == Steamworks.EResult.k_EResultOK)
		{
			// The worker is parented to this object, so Destroy in Complete removes it too.
			SteamWorkshopItemDetailsWorker worker = new UnityEngine.GameObject("worker_" + fileID).AddComponent<SteamWorkshopItemDetailsWorker>();
			worker.transform.parent = base.transform;
			// Complete matches the worker's callback signature; the index it receives is not used.
			worker.OnRequestComplete += this.Complete;
			this.ChangeState(SteamWorkshopQueryUGCDetailsRequest.State.WaitingForWorker);
			// Yielding on the nested coroutine keeps GetModInfo running until the worker's routine
			// finishes.
			yield return base.StartCoroutine(worker.GetItemDetails(this.ugcQueryDetailsHandle, 0u, true));
		}
		else
		{
			// A non-OK reply skips the worker, so the caller gets the error code and a null
			// ModInfo.
			this.Complete(this.Result, null, 0u);
		}
		yield break;
	}

	protected void Complete(Steamworks.EResult result, Assets.Scripts.Mods.ModInfo modInfo, uint index)
	{
		this.ChangeState(SteamWorkshopQueryUGCDetailsRequest.State.Complete);
		if (this.OnRequestComplete != null)
		{
			this.OnRequestComplete(result, modInfo);
		}
		// Released after the callback, once the worker has read its data from this handle.
		Steamworks.SteamUGC.ReleaseQueryUGCRequest(this.ugcQueryDetailsHandle);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	protected void MakeDetailsRequest()
	{
		this.ugcQueryDetailsHandle = Steamworks.SteamUGC.CreateQueryUGCDetailsRequest(new Steamworks.PublishedFileId_t[]
		{
			this.fileID
		}, 1u);
		Steamworks.SteamUGC.SetReturnLongDescription(this.ugcQueryDetailsHandle, true);
		Steamworks.SteamUGC.SetReturnChildren(this.ugcQueryDetailsHandle, true);
		SteamWorkshopQueryUGCDetailsRequest.logger.InfoFormat("QueryUGCDetails: {0}", new object[]
		{
			this.fileID
		});
		Steamworks.SteamAPICall_t hAPICall = Steamworks.SteamUGC.SendQueryUGCRequest(this.ugcQueryDetailsHandle);
		this.onQueryDetailsUGCCallResultHandler.Set(hAPICall, null);
		this.ChangeState(SteamWorkshopQueryUGCDetailsRequest.State.WaitingForDetails);
	}

	protected void OnDetailsRetrieved(Steamworks.SteamUGCQueryCompleted_t result, bool failed)
	{
		SteamWorkshopQueryUGCDetailsRequest.logger.InfoFormat("OnDetailsRetrieved() fileID: {0} result: {1} failed: {2}", new object[]
		{
			this.fileID,
			result,
			failed
		});
		// Only the EResult is kept; later steps use the handle saved in MakeDetailsRequest, not
		// the one in this reply.
		this.Result = result.m_eResult;
		this.ChangeState(SteamWorkshopQueryUGCDetailsRequest.State.GotDetails);
	}

	protected void ChangeState(SteamWorkshopQueryUGCDetailsRequest.State newState)
	{
		if (this.currentState == newState)
		{
			throw new System.Exception(string.Format("Tried to change to the same state! {0}", this.currentState));
		}
		this.currentState = newState;
	}

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SteamWorkshopQueryUGCDetailsRequest));
}
