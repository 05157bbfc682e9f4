using System;
using System.Collections.Generic;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;

namespace Assets.Scripts.AutomatedTesting
{
    /// <summary>
    /// Collects every message logged through log4net while it lives, so a test's report can carry
    /// its log, and raises its errors to the engine's log, which the runner watches. The engine's
    /// own log reaches log4net too (LogMan hands it to UnityLogHandler). Dispose stops collecting.
    /// </summary>
    public class LogChecker : IDisposable
    {
        /// <summary>
        /// The collected messages, oldest first, each prefixed with its level.
        /// </summary>
        public List<string> Messages { get; protected set; }

        protected CollectingAppender appender;
        protected bool disposed;

        public LogChecker()
        {
            Messages = new List<string>();

            Hierarchy hierarchy = LogManager.GetRepository() as Hierarchy;
            if (hierarchy != null)
            {
                appender = new CollectingAppender(this);
                hierarchy.Root.AddAppender(appender);
            }
        }

        protected void Add(string message)
        {
            lock (Messages)
            {
                if (!disposed)
                {
                    Messages.Add(message);
                }
            }
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            if (appender != null)
            {
                Hierarchy hierarchy = LogManager.GetRepository() as Hierarchy;
                if (hierarchy != null)
                {
                    hierarchy.Root.RemoveAppender(appender);
                }
                appender = null;
            }
        }

        /// <summary>
        /// Hands each log4net event to the checker.
        /// </summary>
        protected class CollectingAppender : AppenderSkeleton
        {
            private readonly LogChecker owner;

            public CollectingAppender(LogChecker owner)
            {
                this.owner = owner;
            }

            protected override void Append(LoggingEvent loggingEvent)
            {
                string message = string.Format("[{0}] {1} - {2}", loggingEvent.Level, loggingEvent.LoggerName, loggingEvent.RenderedMessage);
                string exception = loggingEvent.GetExceptionString();
                if (!string.IsNullOrEmpty(exception))
                {
                    message += "\n" + exception;
                }
                owner.Add(message);
                // An error logged through log4net (a failed check, the bot's own errors) is raised to
                // the engine's log too, where the runner fails the test. The engine's own errors come
                // to log4net under "Unity" and are there already.
                if (loggingEvent.Level >= Level.Error && loggingEvent.LoggerName != "Unity")
                {
                    UnityEngine.Debug.LogError(loggingEvent.RenderedMessage);
                }
            }
        }
    }
}
