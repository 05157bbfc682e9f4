using System;

namespace Assets.Scripts.Pacing
{
    /// <summary>
    /// Something a room does when its pace event comes, e.g. turning on the emergency lights.
    /// </summary>
    public class PacingAction
    {
        public PacingAction(string name, PaceEvent eventType)
        {
            Name = name;
            EventType = eventType;
        }

        public string Name { get; protected set; }

        public PaceEvent EventType { get; protected set; }

        public Action Action { get; set; }

        /// <summary>How many times the action has run this round.</summary>
        public int TimesRun { get; set; }

        public void Execute()
        {
            TimesRun++;
            if (Action != null)
            {
                Action();
            }
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", Name, EventType);
        }
    }
}
