/// <summary>
/// Subscribes the current Steam user to one Workshop item and reports the outcome once, as a
/// single-use component. Awake creates the Steam call-result handler bound to OnSubscribeResponse
/// and moves to NotStarted. SendSubscribeRequest issues SteamUGC.SubscribeItem and hands the
/// returned call handle to that handler. When Steam dispatches the result, OnSubscribeResponse
/// records it, invokes OnRequestComplete and destroys the owning GameObject. Every transition
/// passes through ChangeState, which rejects a move to the state already held.
/// </summary>
public class SteamWorkshopItemSubscribeRequest : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Keeps its default value until OnSubscribeResponse copies the response's EResult into it.
	/// </summary>
	public Steamworks.EResult Result;

	public System.Action<Steamworks.EResult> OnRequestComplete;

	protected Steamworks.CallResult<Steamworks.RemoteStorageSubscribePublishedFileResult_t> onSubscribeCallResultHandler;

	protected SteamWorkshopItemSubscribeRequest.State currentState;

	protected enum State
	{
		NotInitialized,
		NotStarted,
		WaitingForResponse,
		Complete
	}

	public SteamWorkshopItemSubscribeRequest()
	{
	}

	public void Awake()
	{
		this.currentState = SteamWorkshopItemSubscribeRequest.State.NotInitialized;
		this.SetupSteamCallResultHandlers();
	}

	private void OnDestory()
	{
		// Before setup the handler field is unassigned, so disposal is tied to having left
		// NotInitialized.
		if (this.currentState != SteamWorkshopItemSubscribeRequest.State.NotInitialized)
		{
			this.onSubscribeCallResultHandler.Dispose();
		}
	}

	protected void SetupSteamCallResultHandlers()
	{
		// This guard makes setup run at most once; a repeated call finds NotStarted or a later
		// state and does nothing.
		if (this.currentState == SteamWorkshopItemSubscribeRequest.State.NotInitialized)
		{
			this.onSubscribeCallResultHandler = Steamworks.CallResult<Steamworks.RemoteStorageSubscribePublishedFileResult_t>.Create(new Steamworks.CallResult<Steamworks.RemoteStorageSubscribePublishedFileResult_t>.APIDispatchDelegate(this.OnSubscribeResponse));
			this.ChangeState(SteamWorkshopItemSubscribeRequest.State.NotStarted);
		}
	}

	public void SendSubscribeRequest(Steamworks.PublishedFileId_t fileID)
	{
		SteamWorkshopItemSubscribeRequest.logger.InfoFormat("Sending subscribe request for {0}", new object[]
		{
			fileID
		});
		Steamworks.SteamAPICall_t hAPICall = Steamworks.SteamUGC.SubscribeItem(fileID);
		// Binding the call handle routes Steam's completion to OnSubscribeResponse. A second send
		// before the response throws in ChangeState, because the state is already
		// WaitingForResponse, but only after the Steam call has been issued.
		this.onSubscribeCallResultHandler.Set(hAPICall, null);
		this.ChangeState(SteamWorkshopItemSubscribeRequest.State.WaitingForResponse);
	}

	protected void OnSubscribeResponse(Steamworks.RemoteStorageSubscribePublishedFileResult_t result, bool failed)
	{
		this.Result = result.m_eResult;
		SteamWorkshopItemSubscribeRequest.logger.InfoFormat("Subscribe to item {0} result: {1}", new object[]
		{
			result.m_nPublishedFileId,
			result.m_eResult
		});
		if (this.OnRequestComplete != null)
		{
			this.OnRequestComplete(this.Result);
		}
		this.ChangeState(SteamWorkshopItemSubscribeRequest.State.Complete);
		// The callback runs before Destroy, which Unity defers to the end of the frame, so
		// listeners are notified while the object still exists.
		UnityEngine.Object.Destroy(base.gameObject);
	}

	protected void ChangeState(SteamWorkshopItemSubscribeRequest.State newState)
	{
		// Same-state moves throw, so a repeated step such as a second send surfaces as an
		// exception instead of passing silently.
		if (this.currentState == newState)
		{
			throw new System.Exception(string.Format("Tried to change to the same state! {0}", this.currentState));
		}
		this.currentState = newState;
	}

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SteamWorkshopItemSubscribeRequest));
}
