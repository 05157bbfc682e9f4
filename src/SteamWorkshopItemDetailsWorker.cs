using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;
using log4net;
using Steamworks;
using UnityEngine;


/// <summary>
/// One-shot worker: it fetches the details of one query result, then reports through
/// OnRequestComplete and destroys its own GameObject. A second GetItemDetails call throws.
/// </summary>
public class SteamWorkshopItemDetailsWorker : MonoBehaviour
{
    public EResult Result;
    
    public RequestCompleteHandler OnRequestComplete;

    protected CallResult<SteamUGCQueryCompleted_t> onQueryChildDetailsUGCCallResultHandler;
    protected CallResult<GetUserItemVoteResult_t> onGetUserItemVoteHandler;


    protected State currentState;
    
    // Internal variables
    protected UGCQueryHandle_t handle;
    /// <summary>
    /// Index of the result within the query handle; it is passed back to OnRequestComplete so the
    /// caller can match the reply to its slot.
    /// </summary>
    protected uint index;
    
    protected SteamUGCDetails_t ugcDetails;
    protected UGCQueryHandle_t ugcQueryChildDetailsHandle;


    protected PublishedFileId_t fileID;
    protected ModInfo modInfo;

    protected static ILog logger = LogManager.GetLogger(typeof(SteamWorkshopItemDetailsWorker));

    public void Awake()
    {
        this.currentState = State.NotInitialized;
        SetupSteamCallResultHandlers();
    }

    /// <summary>
    /// Only the vote CallResult is disposed here; the child details CallResult is left alone.
    /// </summary>
    private void OnDestory()
    {
        if (this.currentState != State.NotInitialized)
        {
            this.onGetUserItemVoteHandler.Dispose();
        }
    }

    protected void SetupSteamCallResultHandlers()
    {
        if (this.currentState == State.NotInitialized)
        {
            // Both CallResults are created in Awake, which moves the state to NotStarted so that
            // GetItemDetails will accept the call.
            this.onQueryChildDetailsUGCCallResultHandler = CallResult<SteamUGCQueryCompleted_t>.Create(OnChildDetailsRetrieved);
            this.onGetUserItemVoteHandler = CallResult<GetUserItemVoteResult_t>.Create(OnGotUserItemVote);

            this.ChangeState(State.NotStarted);
        }
    }

    /// <summary>
    /// This method fetches the SteamUGCDetails_t for the given handle/index combination (i.e. a result that was
    /// returned from a SendQueryUGCRequest call). It also sends a SteamUGCRequestUGCDetails call to get additional
    /// information about the given item (like its auther name, current user vote).
    /// 
    /// All of this data will be incorporated into a ModInfo structure that will be returned via the RequestCompleteHandler
    /// when the call completes.
    /// </summary>
    /// <returns>The item details.</returns>
    /// <param name="handle">Handle.</param>
    /// <param name="index">Index.</param>
    public IEnumerator GetItemDetails(UGCQueryHandle_t handle, uint index, bool getChildren)
    {
        if (this.currentState != State.NotStarted)
        {
            throw new Exception(string.Format("Tried to re-use a SteamWorkshopItemDetailsWorker! currentState={0}", this.currentState));
        }

        this.handle = handle;
        this.index = index;

        // ugcDetails must be filled before the cache lookup, because the file ID used as the cache
        // key comes from it.
        SteamUGC.GetQueryUGCResult(handle, index, out ugcDetails);
        this.fileID = ugcDetails.m_nPublishedFileId;

        // Check the modInfoCache first
        if (SteamWorkshopRequestManager.Instance.ModInfoCache.ContainsKey(fileID))
        {
	        // On a cache hit, Result is set to k_EResultOK, and Complete calls
	        // UpdateModInfoCache only when it is k_EResultOK.
	        this.Result = EResult.k_EResultOK;
	        modInfo = SteamWorkshopRequestManager.Instance.ModInfoCache[fileID];
	        Complete();
        	yield break;
        }

        this.Result = ugcDetails.m_eResult;
        if (ugcDetails.m_eResult == EResult.k_EResultOK)
        {
            logger.DebugFormat("PublishedFileID: {0}", ugcDetails.m_nPublishedFileId);
            logger.DebugFormat("Title: {0}", ugcDetails.m_rgchTitle);
			logger.DebugFormat("Description: {0}", ugcDetails.m_rgchDescription);
            logger.DebugFormat("Tags: {0}", ugcDetails.m_rgchTags);
            logger.DebugFormat("FileType: {0}", ugcDetails.m_eFileType);
            logger.DebugFormat("Score: {0}", ugcDetails.m_flScore);
            logger.DebugFormat("File: {0}", ugcDetails.m_hFile);
			logger.DebugFormat("FileSize: {0}", ugcDetails.m_nFileSize);
			logger.DebugFormat("PreviewFile: {0}", ugcDetails.m_hPreviewFile);
			logger.DebugFormat("PreviewFileSize: {0}", ugcDetails.m_nPreviewFileSize);
			logger.DebugFormat("Cloud filename: {0}", ugcDetails.m_pchFileName);
			logger.DebugFormat("URL: {0}", ugcDetails.m_rgchURL);
			logger.DebugFormat("Created: {0}", ugcDetails.m_rtimeCreated);
			logger.DebugFormat("Updated: {0}", ugcDetails.m_rtimeUpdated);
			logger.DebugFormat("Owner SteamID: {0}", ugcDetails.m_ulSteamIDOwner);
			logger.DebugFormat("NumChildren: {0}", ugcDetails.m_unNumChildren);

            // modInfo must exist before the calls below, because they write Author,
            // PreviewTextureURL and the vote into it.
            this.modInfo = SteamWorkshopRequestManager.Instance.ConstructModInfoFromResponse(handle, index);
            
            this.GetOrRequestAuthorName();

            // The user vote must be requested asynchronously, so this call will begin the process
            // It will notify the result via the GetUserItemVoteResult_t CallResult
            this.GetPreviewTextureURL();
            this.RequestUserVote();

            // The coroutine waits here until OnGotUserItemVote moves the state to GotUserVote; if
            // that callback never arrives, the worker never completes.
            yield return new WaitUntil(() => this.currentState == State.GotUserVote);

            if (getChildren)
            {
            	this.GetChildDetails();
            	// GetChildDetails sets GotChildDetails straight away when there are no children,
            	// so this wait never stalls on an empty list.
            	yield return new WaitUntil(() => this.currentState == State.GotChildDetails);
            }
        }
        else
        {   
            logger.WarnFormat("Error retrieving UGC details for {0}: {1}", this.fileID, this.ugcDetails.m_eResult);
        }

        this.Complete();
    }

    /// <summary>
    /// Reached from both the cache path and the normal path. The handler runs before Destroy, so it
    /// still sees live data.
    /// </summary>
    protected void Complete()
    {
        this.ChangeState(State.Complete);

        if (this.Result == EResult.k_EResultOK)
        {
	        SteamWorkshopRequestManager.Instance.UpdateModInfoCache(fileID, modInfo);
        }
   
        // Notify the request handler that the items are ready
        if (this.OnRequestComplete != null)
        {
            this.OnRequestComplete(this.Result, this.modInfo, this.index);
        }
        // Destroying the GameObject is what ends the worker, which is why one instance cannot
        // serve two requests.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Tries to get the Steam username for the author of this item. If the username is not locally
    /// known, an asynchronous request is made. When the PersonaStateChange call is received, these
    /// details can be updated.
    /// </summary>
    protected void GetOrRequestAuthorName()
    {
        CSteamID authorID = new CSteamID(this.ugcDetails.m_ulSteamIDOwner);
        this.modInfo.SteamInfo.AuthorID = authorID;
        // A true result means the name is not cached and a request was sent. Author is then left
        // empty and must be filled later from the persona state change.
        bool localNameAvailable = SteamFriends.RequestUserInformation(authorID, true);
        logger.DebugFormat("RequestUserInformation for {0}. Result: {1}", authorID.ToString(), localNameAvailable);

        // RequestUserInformation returns true if we do not have the information isCachedOk was set to true, false if we do
        if (localNameAvailable)
        {
            modInfo.Author = string.Empty;
            logger.DebugFormat("Steam name for user ID {0} not cached locally. RequestUserInformation has been sent.", authorID.ToString());
        }
        else
        {
            modInfo.Author = SteamFriends.GetFriendPersonaName(authorID);
            logger.DebugFormat("Author {0} known locally: \"{1}\"", authorID, modInfo.Author);
        }
    }

    protected void GetPreviewTextureURL()
    {
        string pchURL;
        // 1024 is the buffer size passed for the URL. The URL is stored even on failure, so
        // PreviewTextureURL may be empty or unset.
        bool success = SteamUGC.GetQueryUGCPreviewURL(this.handle, this.index, out pchURL, 1024);
        logger.DebugFormat("Getting url for handle: {0} index: {1} file: {2} url: {3}", handle.m_UGCQueryHandle, index, fileID, pchURL);
        if (!success)
        {
            logger.ErrorFormat("Failed to get preview file URL from query details CallResult handle: {0}", this.handle.m_UGCQueryHandle.ToString());
        }
        this.modInfo.PreviewTextureURL = pchURL;
    }

    protected void RequestUserVote()
    {
        // The state changes before the call is sent, so the wait in GetItemDetails sees
        // WaitingForUserVote until the reply lands.
        ChangeState(State.WaitingForUserVote);

        logger.DebugFormat("Requesting user vote for item {0}...", this.fileID);
        SteamAPICall_t apiCallResult = SteamUGC.GetUserItemVote(this.fileID);
        this.onGetUserItemVoteHandler.Set(apiCallResult);
    }

    /// <summary>
    /// failed is never checked, so an I/O failure reads as NotVoted. Up is tested before down.
    /// </summary>
    protected void OnGotUserItemVote(GetUserItemVoteResult_t result, bool failed)
    {
        logger.DebugFormat("Got user vote for item {0} ({1}): Skipped: {2} Up: {3} Down: {4}", result.m_nPublishedFileId, result.m_eResult, result.m_bVoteSkipped, result.m_bVotedUp, result.m_bVotedDown);
        if (result.m_bVotedUp)
        {
            this.modInfo.SteamInfo.VoteStatus = SteamWorkshopInfo.VoteStatusEnum.VotedUp;
        }
        else if (result.m_bVotedDown)
        {
            this.modInfo.SteamInfo.VoteStatus = SteamWorkshopInfo.VoteStatusEnum.VotedDown;
        }
        else
        {
            this.modInfo.SteamInfo.VoteStatus = SteamWorkshopInfo.VoteStatusEnum.NotVoted;
        }

		ChangeState(State.GotUserVote);
    }

    /// <summary>
    /// Sends one batched details query for all children. SetReturnChildren lets each child's own
    /// children be read back in the handler.
    /// </summary>
    protected void GetChildDetails()
    {
    	if (this.modInfo.SteamInfo.ChildItems.Count > 0)
    	{
            ChangeState(State.WaitingForChildDetails);

	    	PublishedFileId_t[] childItemIDs = modInfo.SteamInfo.ChildItems.Select(x => x.FileID).ToArray();
		    ugcQueryChildDetailsHandle = SteamUGC.CreateQueryUGCDetailsRequest(childItemIDs, (uint)childItemIDs.Length);
		    SteamUGC.SetReturnChildren(ugcQueryChildDetailsHandle, true);

        	SteamAPICall_t apiCallResult = SteamUGC.SendQueryUGCRequest(ugcQueryChildDetailsHandle);
        	onQueryChildDetailsUGCCallResultHandler.Set(apiCallResult);
        }
        else
        {
	        ChangeState(State.GotChildDetails);
        }
    }

    protected void OnChildDetailsRetrieved(SteamUGCQueryCompleted_t result, bool failed)
    {
    	logger.Debug("Child details received!");
        if (result.m_eResult == EResult.k_EResultOK)
        {
            // Results are looped by position and matched to ChildItems by file ID, so the order in
            // which they come back does not matter.
            for (uint i = 0; i < result.m_unNumResultsReturned; i++)
            {
            	SteamUGCDetails_t childDetails;
		        SteamUGC.GetQueryUGCResult(this.ugcQueryChildDetailsHandle, i, out childDetails);
		        
		        if (childDetails.m_eResult == EResult.k_EResultOK)
		        {
                    logger.DebugFormat("PublishedFileID: {0}", childDetails.m_nPublishedFileId);
                    logger.DebugFormat("Title: {0}", childDetails.m_rgchTitle);
                    logger.DebugFormat("NumChildren: {0}", childDetails.m_unNumChildren);

                    // Collections are removed from the list so the required items list holds only
                    // items.
                    if (childDetails.m_eFileType == EWorkshopFileType.k_EWorkshopFileTypeCollection)
                    {
                        // Remove this item from the modInfo's ChildItem list, since we don't want to recurse it
                        logger.DebugFormat("Child {0} of parent {1} is a collection. Removing from child items list.", childDetails.m_nPublishedFileId, fileID);
                        // The removal relies on the child's ID being in ChildItems; a missing ID
                        // would give -1 and RemoveAt would throw.
                        int indexToRemove = modInfo.SteamInfo.ChildItems.FindIndex(x => x.FileID == childDetails.m_nPublishedFileId);
                        modInfo.SteamInfo.ChildItems.RemoveAt(indexToRemove);
                    }
                    else
                    {
                        // Check to see if this child has children
                	    if (childDetails.m_unNumChildren > 0)
                	    {
	        			    // Children of a child are only logged and are not added to the list,
	        			    // so the tree is followed one level deep.
	        			    PublishedFileId_t[] childChildItemIDs = new PublishedFileId_t[childDetails.m_unNumChildren];
        			    	bool success = SteamUGC.GetQueryUGCChildren(this.ugcQueryChildDetailsHandle, i, childChildItemIDs, (uint)childDetails.m_unNumChildren); // 0 indexed
        			    	if (success)
        			    	{
        			    		foreach (PublishedFileId_t childChildItem in childChildItemIDs)
        			    		{
	                		        logger.DebugFormat("Child item {0} has child of its own: {1}", childDetails.m_nPublishedFileId, childChildItem);
        			    		}
        			    	}
                	    }

                        // Update the title in the ChildItems list
                	    foreach (SteamItem childItem in modInfo.SteamInfo.ChildItems)
                	    {
                		    if (childItem.FileID == childDetails.m_nPublishedFileId)
                		    {
                            	childItem.Title = childDetails.m_rgchTitle;
                			    break;
                		    }
                	    }
                    }
                }
		        else
		        {
		            logger.WarnFormat("Error retrieving UGC child details! Handle: {0} index: {1} fileID: {2} result: {3} parent: {4}", this.ugcQueryChildDetailsHandle, i, childDetails.m_nPublishedFileId, childDetails.m_eResult, fileID);
		        }
            }
        }
        else
        {
            logger.WarnFormat("Error retrieving UGC child details! Handle: {0} parent: {1}", this.ugcQueryChildDetailsHandle, fileID);
        }

		SteamUGC.ReleaseQueryUGCRequest(this.ugcQueryChildDetailsHandle);
		// Runs on success and on failure alike, so the wait in GetItemDetails is always released.
		ChangeState(State.GotChildDetails);
    }

    /// <summary>
    /// Moving to the state already held throws, which catches callbacks that fire twice or steps
    /// run out of order.
    /// </summary>
    protected void ChangeState(State newState)
    {
        if (this.currentState == newState)
        {
            throw new Exception(string.Format("Tried to change to the same state! {0}", this.currentState));
        }

        this.currentState = newState;
    }

#region Definitions

    /// <summary>
    /// The state of the request. The state starts as NotInitialized, which means that the Awake() function
    /// needs to get called for the object to enable some boilerplate before it can be used.
    /// </summary>
    protected enum State
    {
        NotInitialized,
        NotStarted,
        WaitingForUserVote,
        GotUserVote,
        WaitingForChildDetails,
        GotChildDetails,
        Complete
    }

    #endregion
}
