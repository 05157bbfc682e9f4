using System;
using System.Collections.Generic;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;
using UnityEngine;

namespace Assets.Scripts.AutomatedTesting
{
    /// <summary>
    /// Collects every message logged while it lives, both through the engine's log and through
    /// log4net, so a test's report can carry its log. Dispose stops collecting.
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
            Application.logMessageReceived += HandleUnityLog;

            Hierarchy hierarchy = LogManager.GetRepository() as Hierarchy;
            if (hierarchy != null)
            {
                appender = new CollectingAppender(this);
                hierarchy.Root.AddAppender(appender);
            }
        }

        protected void HandleUnityLog(string condition, string stackTrace, LogType type)
        {
            Add(string.Format("[{0}] {1}", type, condition));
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
            Application.logMessageReceived -= HandleUnityLog;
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
            }
        }
    }
}
