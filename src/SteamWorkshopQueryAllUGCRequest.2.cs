/*
 * Runs one paged Steam Workshop query across all items for this app and turns each returned entry
 * into a ModInfo. QueryAll starts a coroutine that sends the query and waits until the Steam call
 * result moves the state to GotQueryAllResults. It then spawns one SteamWorkshopItemDetailsWorker
 * child per returned index, and HandleGotDetails gathers their replies until every index has
 * answered. Complete hands OnRequestComplete the index-ordered list, the non-OK results and the
 * total match count. Each instance is single-use: it releases the query handle and destroys its
 * own GameObject when finished.
 */
using log4net;
using Steamworks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Mods;
using UnityEngine;

public class SteamWorkshopQueryAllUGCRequest : MonoBehaviour
{
	protected static ILog logger = LogManager.GetLogger( typeof(SteamWorkshopQueryAllUGCRequest) );

    /// <summary>
    /// Routes the query completion to OnQueryAllUGCCompleted; created in Awake and disposed in
    /// OnDestroy.
    /// </summary>
    protected CallResult<SteamUGCQueryCompleted_t> onQueryAllUGCCallResultHandler;
    /// <summary>
    /// Invalid until SendQueryAllUGCRequest creates the query; released in Complete.
    /// </summary>
    protected UGCQueryHandle_t ugcQueryAllUGCHandle;
    protected State currentState;

    protected SteamUGCQueryCompleted_t queryResult;
    /// <summary>
    /// Counts worker replies; finishing depends on it reaching m_unNumResultsReturned.
    /// </summary>
    protected int numResponsesReceived;
    /// <summary>
    /// Keyed by result index so Complete can restore query order, whatever order the workers reply
    /// in.
    /// </summary>
    protected Dictionary<uint, ModInfo> modInfoResults;
    /// <summary>
    /// Only non-OK results are added, so an empty list at completion means the query and every
    /// details lookup returned OK.
    /// </summary>
    protected List<EResult> queryResults;

    public EResult ParentQueryResult;
    public QueryAllUGCResultsHandler OnRequestComplete;

    /// <summary>
    /// ChangeState rejects a move to the current state, so a doubled transition throws.
    /// </summary>
    protected enum State
    {
        NotInitialized = 0,
        NotStarted,
        WaitingForResults,
        GotQueryAllResults,
        WaitingForWorkers,
        Complete,
    }

    /// <summary>
    /// Awake leaves the object in NotStarted, the only state QueryAllRoutine accepts.
    /// </summary>
    public void Awake()
    {
        currentState = State.NotInitialized;
        modInfoResults = new Dictionary<uint, ModInfo>();
        queryResults = new List<EResult>();

        ugcQueryAllUGCHandle = UGCQueryHandle_t.Invalid;
        SetupSteamCallResultHandlers();
    }

    private void OnDestroy()
    {
        // The call result exists only once SetupSteamCallResultHandlers has moved past
        // NotInitialized.
        if( currentState != State.NotInitialized )
        {
            onQueryAllUGCCallResultHandler.Dispose();
        }
    }

    public void QueryAll( EUGCQuery queryType, EUGCMatchingUGCType matchingType, List<string> requiredTags, uint startingIndex )
    {
        StartCoroutine( QueryAllRoutine( queryType, matchingType, requiredTags, startingIndex ) );
    }

    protected IEnumerator QueryAllRoutine( EUGCQuery queryType, EUGCMatchingUGCType matchingType, List<string> requiredTags,
        uint startingIndex )
    {
        // A second QueryAll on the same object finds the state already past NotStarted and throws
        // here.
        if( currentState != State.NotStarted )
        {
            throw new Exception( string.Format( "Tried to re-use a SteamWorkshopQueryAllUGCRequest! currentState={0}", 
                currentState ) );
        }

        SendQueryAllUGCRequest( queryType, matchingType, requiredTags, startingIndex );

        // Resumes on a later frame, once OnQueryAllUGCCompleted has stored the result.
        yield return new WaitUntil
        (
            delegate ()
            {
                return currentState == State.GotQueryAllResults;
            }
        );

        if( ParentQueryResult == EResult.k_EResultOK )
        {
            if( queryResult.m_unNumResultsReturned > 0 )
            {
                ChangeState( State.WaitingForWorkers );
                uint i = 0;
                // Launches one worker per returned entry and waits a frame between launches, so 20
                // results take about 20 frames to launch.
                while( i < queryResult.m_unNumResultsReturned )
                {
                    var worker = new GameObject( "worker" ).AddComponent<SteamWorkshopItemDetailsWorker>();
                    worker.transform.parent = transform;
                    // Subscribes before StartCoroutine, because the worker's coroutine runs up to
                    // its first yield inside that call and could reply immediately.
                    worker.OnRequestComplete += HandleGotDetails;
                    StartCoroutine( worker.GetItemDetails( queryResult.m_handle, i, false ) );
                    yield return new WaitForEndOfFrame();
                    ++i;
                }
            }
            else
            {
                // No entries: finishes at once with an empty list.
                Complete();
            }
        }
        else
        {
            // The query itself failed, so its result is reported as the only error and no workers
            // are made.
            queryResults.Add( ParentQueryResult );
            Complete();
        }
    }

    protected void HandleGotDetails( EResult result, ModInfo modInfo, uint index )
    {
        ++numResponsesReceived;

        if( result != EResult.k_EResultOK )
        {
            queryResults.Add( result );
        }

        if( modInfo != null )
        {
            modInfoResults.Add( index, modInfo );
        }

        // Reached only once every index has replied, whether or not each reply succeeded.
        if( numResponsesReceived == queryResult.m_unNumResultsReturned )
        {
            Complete();
        }
    }

    protected void Complete()
    {
        ChangeState( State.Complete );

        if( OnRequestComplete != null )
        {
            // Sorting by key turns index-keyed replies back into page order.
            List<ModInfo> modInfoList = modInfoResults.OrderBy( kvp => kvp.Key ).Select( kvp => kvp.Value ).ToList();
            OnRequestComplete( queryResults, queryResult.m_unTotalMatchingResults, modInfoList );
        }
        // Runs after the callback; destroying the GameObject also removes the worker children
        // parented to it.
        SteamUGC.ReleaseQueryUGCRequest( ugcQueryAllUGCHandle );

        Destroy( gameObject );
    }

    protected void SetupSteamCallResultHandlers()
    {
        if( currentState == State.NotInitialized )
        {
            onQueryAllUGCCallResultHandler = CallResult<SteamUGCQueryCompleted_t>.Create( OnQueryAllUGCCompleted );
            ChangeState( State.NotStarted );
        }
    }

    public void SendQueryAllUGCRequest( EUGCQuery queryType, EUGCMatchingUGCType matchingType, List<string> requiredTags, 
        uint startingIndex )
    {
        //Send call result query
        AppId_t appID = SteamUtils.GetAppID();
        // Maps an entry index to a 1-based page of 50: 0 and 49 give page 1, 50 gives page 2, 120
        // gives page 3.
        uint page = ( startingIndex / 50 ) + 1;
        ugcQueryAllUGCHandle = SteamUGC.CreateQueryAllUGCRequest( queryType, matchingType, appID, appID, page );
        // Asks for child IDs, tag matching on any listed tag rather than all of them, and full
        // descriptions.
        SteamUGC.SetReturnChildren( ugcQueryAllUGCHandle, true );
        SteamUGC.SetMatchAnyTag( ugcQueryAllUGCHandle, true );
        SteamUGC.SetReturnLongDescription( ugcQueryAllUGCHandle, true );

        if( requiredTags != null )
        {
            for( int i = 0; i < requiredTags.Count; ++i )
            {
                // Null or empty tags are skipped; the log line still lists them.
                if( !string.IsNullOrEmpty( requiredTags[ i ] ) )
                {
                    SteamUGC.AddRequiredTag( ugcQueryAllUGCHandle, requiredTags[ i ] );
                }
            }
        }

        logger.InfoFormat( @"CreateQueryAllUGCRequest: QueryType: {0} MatchingType: {1} Page: {2} Tags: {3}",
            queryType, matchingType, page, requiredTags != null ? string.Join( ",", requiredTags.ToArray() ) : string.Empty );

        SteamAPICall_t hSteamAPICall = SteamUGC.SendQueryUGCRequest( ugcQueryAllUGCHandle );
        // Binds the call result so OnQueryAllUGCCompleted runs when Steam answers.
        onQueryAllUGCCallResultHandler.Set( hSteamAPICall );

        ChangeState( State.WaitingForResults );
    }

	protected void OnQueryAllUGCCompleted( SteamUGCQueryCompleted_t queryAllUGCResult, bool failed )
    {
        logger.InfoFormat("OnQueryAllUGCCompleted() result: {0} failed: {1}", queryAllUGCResult.m_eResult, failed );

        // Stored before the state change so the waiting coroutine sees the result as soon as it
        // resumes.
        ParentQueryResult = queryAllUGCResult.m_eResult;
        queryResult = queryAllUGCResult;
        ChangeState( State.GotQueryAllResults );
    }

    protected void ChangeState( State newState )
    {
        if( currentState == newState )
        {
            throw new Exception( string.Format( "Tried to change to the same state! {0}", currentState ) );
        }

        currentState = newState;
    }
}
