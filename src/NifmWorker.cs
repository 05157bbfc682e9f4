/*
 * Coroutine helpers for network start-up: CheckNetworkAvailable runs a NifmNetworkConnector to
 * completion, disposes it, then reports availability; WaitForNEXInit polls NEX initialization each
 * frame until it succeeds or the timeout runs out.
 */
using System.Collections;
using UnityEngine;
using nn.nifm;
using NexPlugin;

public class NifmWorker : MonoBehaviour
{
    public delegate void CheckNetwrokAvailableCallback(bool available);
    public delegate void NEXInitCallback(bool initialized);

    public IEnumerator CheckNetworkAvailable(CheckNetwrokAvailableCallback callback)
    {
        bool result = Nifm.IsNetworkAvailable();
        using (var conn = new NifmNetworkConnector(this))
        {
            yield return conn.WaitForConnection();
            result = Nifm.IsNetworkAvailable();
        }

        if (callback != null) callback(result);
    }

    public IEnumerator WaitForNEXInit(float timeout, NEXInitCallback callback)
    {
        bool result = false;

        float remainingTime = timeout;

        // A do-while checks at least once, so a timeout of 0 still tests initialization once
        // before reporting false.
        do
        {
            if (NexPlugin.Common.IsInitializedNex())
            {
                result = true;
                break;
            }

            yield return new WaitForEndOfFrame();
            remainingTime -= Time.deltaTime;
        }
        while (remainingTime > 0.0f);

        if (callback != null) callback(result);
    }
}
