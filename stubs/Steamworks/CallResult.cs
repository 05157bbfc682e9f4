// Stand-in for Steamworks.CallResult<T> (Steamworks.NET): calls its handler with the result of one asynchronous call.
using System;

namespace Steamworks
{
    public sealed class CallResult<T> : IDisposable, ISteamResultHandler
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate m_Func;
        private SteamAPICall_t m_hAPICall = SteamAPICall_t.Invalid;

        /// <summary>
        /// Private here, unlike Steamworks.NET's public constructor.
        /// </summary>
        private CallResult(APIDispatchDelegate func)
        {
            m_Func = func;
        }

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>(func);
        }

        /// <summary>Waits for the call's result, replacing any call set before.</summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null)
            {
                m_Func = func;
            }
            if (m_Func == null)
            {
                throw new Exception("CallResult function was null, you must either set it in the CallResult Constructor or via Set()");
            }
            CallbackQueue.RemoveCallResult(m_hAPICall, this);
            m_hAPICall = hAPICall;
            if (hAPICall != SteamAPICall_t.Invalid)
            {
                CallbackQueue.SetCallResult(hAPICall, this);
            }
        }

        public void Dispose()
        {
            CallbackQueue.RemoveCallResult(m_hAPICall, this);
            m_hAPICall = SteamAPICall_t.Invalid;
        }

        void ISteamResultHandler.Deliver(object result)
        {
            if (result is T)
            {
                m_hAPICall = SteamAPICall_t.Invalid;
                // bIOFailure is always false in this stub, whereas Steamworks.NET passes the
                // failure flag the Steam client reports.
                m_Func((T)result, false);
            }
        }
    }
}
