// Stand-in for Steamworks.Callback<T> (Steamworks.NET): calls its handler for every callback of type T.
namespace Steamworks
{
    public sealed class Callback<T> : ISteamResultHandler
    {
        public delegate void DispatchDelegate(T param);

        private readonly DispatchDelegate m_Func;

        /// <summary>
        /// Private here, unlike Steamworks.NET's public constructor.
        /// </summary>
        private Callback(DispatchDelegate func)
        {
            m_Func = func;
            CallbackQueue.AddCallback(this);
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }

        void ISteamResultHandler.Deliver(object result)
        {
            if (result is T)
            {
                m_Func((T)result);
            }
        }
    }
}
