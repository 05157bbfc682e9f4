/*
 * Routes each message the engine reports to one log4net logger named "Unity", choosing the log4net
 * level from the message's LogType.
 */
using log4net;
using UnityEngine;

namespace Assets.Scripts.Utility
{
    /// <summary>
    /// Passes the engine's log messages on to log4net at the matching level.
    /// </summary>
    public static class UnityLogHandler
    {
        private static readonly ILog logger = LogManager.GetLogger("Unity");

        /// <summary>
        /// Handler for Application.logMessageReceived.
        /// </summary>
        public static void HandleUnityLogMessage(string condition, string stackTrace, LogType type)
        {
            switch (type)
            {
                // Only exceptions keep their stack trace, written on the line below the message.
                // Errors, asserts and warnings log the condition alone, and everything else goes
                // to Info.
                case LogType.Exception:
                    logger.ErrorFormat("{0}\n{1}", condition, stackTrace);
                    break;
                case LogType.Error:
                case LogType.Assert:
                    logger.Error(condition);
                    break;
                case LogType.Warning:
                    logger.Warn(condition);
                    break;
                default:
                    logger.Info(condition);
                    break;
            }
        }
    }
}
