/*
 * Wraps a network request as a coroutine: the constructor starts Submit on the given
 * MonoBehaviour, which submits a request only when the network is not already available and then
 * polls each frame until the request is no longer on hold. WaitForConnection hands out a yield
 * instruction that waits until Submit finishes, and Dispose cancels the request only if Submit
 * made one.
 */
using System;
using System.Collections;
using UnityEngine;
using nn.nifm;

public class NifmNetworkConnector : IDisposable
{

    bool needsCancelLater;
    bool waiting;

    public class Waiter : CustomYieldInstruction
    {
        private NifmNetworkConnector connector;

        public Waiter(NifmNetworkConnector conn)
        {
            connector = conn;
        }

        public override bool keepWaiting
        {
            get
            {
                return connector.waiting;
            }
        }
    }

    Waiter waiter;

    public NifmNetworkConnector(MonoBehaviour gameobj)
    {
        needsCancelLater = false;
        // Starts true so a caller yielding the Waiter blocks until Submit clears it.
        waiting = true;
        waiter = new Waiter(this);
        gameobj.StartCoroutine(Submit());
    }

    IEnumerator Submit()
    {
        bool stat = nn.nifm.Nifm.IsNetworkAvailable();

        if (!stat)
        {
            Nifm.SubmitNetworkRequest();

            while (nn.nifm.Nifm.IsNetworkRequestOnHold())
            {
                yield return new WaitForEndOfFrame();
            }

            needsCancelLater = true;
        }

        waiting = false;
    }

    public Waiter WaitForConnection()
    {
        return waiter;
    }

    public void Dispose()
    {
        if (needsCancelLater)
        {
            Nifm.CancelNetworkRequest();
        }
    }

}
