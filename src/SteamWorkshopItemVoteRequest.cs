/// <summary>
/// Casts an up or down vote on one Workshop item for the current Steam user and reports the outcome
/// once. Awake creates the call-result handler bound to OnVoteResponse. SendVoteRequest stores the
/// vote direction, calls SteamUGC.SetUserItemVote and binds the returned call handle.
/// OnVoteResponse records the EResult, passes it to OnRequestComplete along with the stored
/// direction, then destroys the GameObject. ChangeState guards every transition against repeats.
/// </summary>
public class SteamWorkshopItemVoteRequest : UnityEngine.MonoBehaviour
{
	public Steamworks.EResult Result;

	/// <summary>
	/// Receives the EResult and the direction sent, true meaning up.
	/// </summary>
	public System.Action<Steamworks.EResult, bool> OnRequestComplete;

	protected Steamworks.CallResult<Steamworks.SetUserItemVoteResult_t> onVoteCallResultHandler;

	protected SteamWorkshopItemVoteRequest.State currentState;

	/// <summary>
	/// Kept only so the response handler can log the direction and hand it to the callback.
	/// </summary>
	protected bool voteUp;

	protected enum State
	{
		NotInitialized,
		NotStarted,
		WaitingForResponse,
		Complete
	}

	public SteamWorkshopItemVoteRequest()
	{
	}

	public void Awake()
	{
		this.currentState = SteamWorkshopItemVoteRequest.State.NotInitialized;
		this.SetupSteamCallResultHandlers();
	}

	private void OnDestory()
	{
		// Disposal needs the handler created during setup, which happens only when leaving
		// NotInitialized.
		if (this.currentState != SteamWorkshopItemVoteRequest.State.NotInitialized)
		{
			this.onVoteCallResultHandler.Dispose();
		}
	}

	protected void SetupSteamCallResultHandlers()
	{
		// Creates the handler once; later calls find a state past NotInitialized and do nothing.
		if (this.currentState == SteamWorkshopItemVoteRequest.State.NotInitialized)
		{
			this.onVoteCallResultHandler = Steamworks.CallResult<Steamworks.SetUserItemVoteResult_t>.Create(new Steamworks.CallResult<Steamworks.SetUserItemVoteResult_t>.APIDispatchDelegate(this.OnVoteResponse));
			this.ChangeState(SteamWorkshopItemVoteRequest.State.NotStarted);
		}
	}

	public void SendVoteRequest(Steamworks.PublishedFileId_t fileID, bool voteUp)
	{
		SteamWorkshopItemVoteRequest.logger.InfoFormat("Sending voteUp:{0} request for {1}", new object[]
		{
			voteUp,
			fileID
		});
		this.voteUp = voteUp;
		Steamworks.SteamAPICall_t hAPICall = Steamworks.SteamUGC.SetUserItemVote(fileID, voteUp);
		// Binding routes the reply to OnVoteResponse; a second send before it throws in
		// ChangeState, because the state is already WaitingForResponse.
		this.onVoteCallResultHandler.Set(hAPICall, null);
		this.ChangeState(SteamWorkshopItemVoteRequest.State.WaitingForResponse);
	}

	protected void OnVoteResponse(Steamworks.SetUserItemVoteResult_t result, bool failed)
	{
		this.Result = result.m_eResult;
		SteamWorkshopItemVoteRequest.logger.InfoFormat("Vote {0} on item {1} result: {2}", new object[]
		{
			(!this.voteUp) ? "DOWN" : "UP",
			result.m_nPublishedFileId,
			result.m_eResult
		});
		if (this.OnRequestComplete != null)
		{
			this.OnRequestComplete(this.Result, this.voteUp);
		}
		this.ChangeState(SteamWorkshopItemVoteRequest.State.Complete);
		// Unity defers Destroy to the end of the frame, so the callback above runs while the
		// object is still alive.
		UnityEngine.Object.Destroy(base.gameObject);
	}

	protected void ChangeState(SteamWorkshopItemVoteRequest.State newState)
	{
		if (this.currentState == newState)
		{
			throw new System.Exception(string.Format("Tried to change to the same state! {0}", this.currentState));
		}
		this.currentState = newState;
	}

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SteamWorkshopItemVoteRequest));
}
