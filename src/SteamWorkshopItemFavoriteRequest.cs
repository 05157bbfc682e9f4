/*
 * One-shot request that adds or removes a Workshop item from the user's favorites for the running
 * app. Awake creates the Steam CallResult and moves the state from NotInitialized to NotStarted.
 * SendFavoriteRequest issues the call and moves to WaitingForResponse. OnFavoriteResponse records
 * the result and, on k_EResultOK, updates the request manager's favorites set. It then notifies
 * OnRequestComplete whatever the result, and destroys its own GameObject, so each instance serves
 * a single request.
 */
using System;
using log4net;
using Steamworks;
using UnityEngine;


public class SteamWorkshopItemFavoriteRequest : MonoBehaviour
{
    public EResult Result;
    
    public Action<EResult> OnRequestComplete;

    protected CallResult<UserFavoriteItemsListChanged_t> onFavoriteChangedCallResultHandler;

    protected State currentState;

    protected static ILog logger = LogManager.GetLogger(typeof(SteamWorkshopItemFavoriteRequest));
 
    public void Awake()
    {
        this.currentState = State.NotInitialized;
        SetupSteamCallResultHandlers();
    }

    private void OnDestory()
    {
        if (this.currentState != State.NotInitialized)
        {
            this.onFavoriteChangedCallResultHandler.Dispose();
        }
    }

    protected void SetupSteamCallResultHandlers()
    {
        if (this.currentState == State.NotInitialized)
        {
            this.onFavoriteChangedCallResultHandler = CallResult<UserFavoriteItemsListChanged_t>.Create(OnFavoriteResponse);
            ChangeState(State.NotStarted);
        }
    }

    /// <summary>
    /// isFavorite true adds the item, false removes it. A second call while waiting throws in
    /// ChangeState, after the second API call has already been sent.
    /// </summary>
    public void SendFavoriteRequest(PublishedFileId_t fileID, bool isFavorite)
    {
    	if (isFavorite)
    	{
    		logger.InfoFormat("Sending AddItemToFavorites request for {0}", fileID);
    		var apiCallResult = SteamUGC.AddItemToFavorites(SteamUtils.GetAppID(), fileID);
    		this.onFavoriteChangedCallResultHandler.Set(apiCallResult);
    	}
    	else
    	{
    		logger.InfoFormat("Sending RemoveItemFromFavorites request for {0}", fileID);
    		var apiCallResult = SteamUGC.RemoveItemFromFavorites(SteamUtils.GetAppID(), fileID);
    		this.onFavoriteChangedCallResultHandler.Set(apiCallResult);
		}


    	ChangeState(State.WaitingForResponse);
    }

    protected void OnFavoriteResponse(UserFavoriteItemsListChanged_t result, bool failed)
    {
    	this.Result = result.m_eResult;
		logger.InfoFormat("{0} item {1} result: {2}", result.m_bWasAddRequest ? "Favorite" : "Unfavorite", result.m_nPublishedFileId, result.m_eResult);
		
		if (this.Result == EResult.k_EResultOK)
		{
			// The reply's own add/remove flag, not the original argument, decides which way the
			// manager's favorites set is updated.
			if (result.m_bWasAddRequest)
			{
				SteamWorkshopRequestManager.Instance.AddFavorite(result.m_nPublishedFileId);
			}
			else
			{
				SteamWorkshopRequestManager.Instance.RemoveFavorite(result.m_nPublishedFileId);
			}

		}


        // Notify the request handler that the items are ready
        if (this.OnRequestComplete != null)
        {
            this.OnRequestComplete(this.Result);
        }

        ChangeState(State.Complete);
        
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Moving to the current state again throws, which turns repeated sends or responses into
    /// errors.
    /// </summary>
    protected void ChangeState(State newState)
    {
        if (this.currentState == newState)
        {
            throw new Exception(string.Format("Tried to change to the same state! {0}", this.currentState));
        }

        this.currentState = newState;
    }

    protected enum State
    {
        NotInitialized,
        NotStarted,
        WaitingForResponse,
        Complete
    }
}
