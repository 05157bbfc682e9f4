/// <summary>
/// Unsubscribes the current Steam user from one Workshop item and reports the outcome once. Awake
/// creates the call-result handler bound to OnUnsubscribeResponse and moves to NotStarted.
/// SendUnsubscribeRequest remembers the item id, calls SteamUGC.UnsubscribeItem and binds the
/// returned call handle. When the response arrives, OnUnsubscribeResponse stores the EResult,
/// invokes OnRequestComplete, tells ModManager about the item and destroys the GameObject.
/// ChangeState rejects any move to the current state.
/// </summary>
public class SteamWorkshopItemUnsubscribeRequest : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Stays at its default until OnUnsubscribeResponse assigns the response's EResult.
	/// </summary>
	public Steamworks.EResult Result;

	public System.Action<Steamworks.EResult> OnRequestComplete;

	protected Steamworks.CallResult<Steamworks.RemoteStorageUnsubscribePublishedFileResult_t> onUnsubscribeCallResultHandler;

	protected SteamWorkshopItemUnsubscribeRequest.State currentState;

	/// <summary>
	/// Saved on send so the response handler can pass this id to ModManager.
	/// </summary>
	protected Steamworks.PublishedFileId_t fileID;

	protected enum State
	{
		NotInitialized,
		NotStarted,
		WaitingForResponse,
		Complete
	}

	public SteamWorkshopItemUnsubscribeRequest()
	{
	}

	public void Awake()
	{
		this.currentState = SteamWorkshopItemUnsubscribeRequest.State.NotInitialized;
		this.SetupSteamCallResultHandlers();
	}

	private void OnDestory()
	{
		// The handler exists only after setup, so disposal depends on having left NotInitialized.
		if (this.currentState != SteamWorkshopItemUnsubscribeRequest.State.NotInitialized)
		{
			this.onUnsubscribeCallResultHandler.Dispose();
		}
	}

	protected void SetupSteamCallResultHandlers()
	{
		// Setup runs at most once; later calls see NotStarted or beyond and skip.
		if (this.currentState == SteamWorkshopItemUnsubscribeRequest.State.NotInitialized)
		{
			this.onUnsubscribeCallResultHandler = Steamworks.CallResult<Steamworks.RemoteStorageUnsubscribePublishedFileResult_t>.Create(new Steamworks.CallResult<Steamworks.RemoteStorageUnsubscribePublishedFileResult_t>.APIDispatchDelegate(this.OnUnsubscribeResponse));
			this.ChangeState(SteamWorkshopItemUnsubscribeRequest.State.NotStarted);
		}
	}

	public void SendUnsubscribeRequest(Steamworks.PublishedFileId_t fileID)
	{
		SteamWorkshopItemUnsubscribeRequest.logger.InfoFormat("Sending unsubscribe request for {0}", new object[]
		{
			fileID
		});
		this.fileID = fileID;
		Steamworks.SteamAPICall_t hAPICall = Steamworks.SteamUGC.UnsubscribeItem(fileID);
		// Binding routes Steam's completion to OnUnsubscribeResponse; sending twice before the
		// reply throws in ChangeState, because the state is already WaitingForResponse.
		this.onUnsubscribeCallResultHandler.Set(hAPICall, null);
		this.ChangeState(SteamWorkshopItemUnsubscribeRequest.State.WaitingForResponse);
	}

	protected void OnUnsubscribeResponse(Steamworks.RemoteStorageUnsubscribePublishedFileResult_t result, bool failed)
	{
		this.Result = result.m_eResult;
		SteamWorkshopItemUnsubscribeRequest.logger.InfoFormat("Unsubscribe from item {0} result: {1}", new object[]
		{
			result.m_nPublishedFileId,
			result.m_eResult
		});
		if (this.OnRequestComplete != null)
		{
			this.OnRequestComplete(this.Result);
		}
		// Runs after OnRequestComplete whatever EResult came back, and it uses the id stored on
		// send, cast to ulong, rather than the id in the response.
		ModManager.Instance.HandleUnsubscribedSteamMod((ulong)this.fileID);
		this.ChangeState(SteamWorkshopItemUnsubscribeRequest.State.Complete);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	protected void ChangeState(SteamWorkshopItemUnsubscribeRequest.State newState)
	{
		// Throws on a same-state move, so repeated steps show up as exceptions.
		if (this.currentState == newState)
		{
			throw new System.Exception(string.Format("Tried to change to the same state! {0}", this.currentState));
		}
		this.currentState = newState;
	}

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SteamWorkshopItemUnsubscribeRequest));
}
