using System.Collections.Generic;
using Assets.Scripts.Missions;
using log4net;
using UnityEngine;

namespace Assets.Scripts.Pacing
{
    /// <summary>
    /// Watches a running round and fires the room's pacing actions: the one-minute-left actions
    /// once the bomb timer passes a minute left, and one idle action at a time when the team has
    /// solved and struck nothing for a while and is ahead of the clock. Missions without pacing
    /// events get none.
    /// </summary>
    public class PaceMaker : MonoBehaviour
    {
        #region Protected Fields

        protected static ILog logger = LogManager.GetLogger(typeof(PaceMaker));

        protected List<PacingAction> actions = new List<PacingAction>();
        protected bool isRunning;
        protected bool oneMinuteFired;
        protected float lastActivityTime;
        protected float lastIdleEventTime;
        protected float nextIdleCheckTime;
        protected System.Random random;
        #endregion
        #region Public Fields

        /// <summary>Seconds of bomb time without a pass or strike before the team counts as idle.</summary>
        public float IdleTime = 30f;

        /// <summary>Seconds of bomb time between two idle actions.</summary>
        public float MinTimeBetweenIdleEvents = 60f;

        /// <summary>Seconds of bomb time between two idle checks.</summary>
        public float IdleCheckInterval = 5f;

        /// <summary>Chance that an idle check which finds the team idle and doing well fires an action.</summary>
        public float IdleEventChance = 0.5f;
        #endregion
        #region Public Properties

        public bool IsRunning
        {
            get { return isRunning; }
        }
        #endregion
        #region Public Methods

        public void StartRound(Mission mission)
        {
            EndRound();
            if (mission == null || !mission.PacingEventsEnabled)
            {
                logger.Info("Pacing events are off for this mission.");
                return;
            }
            GameplayState state = GetGameplayState();
            if (state == null || state.Room == null || state.Bomb == null)
            {
                return;
            }

            actions = new List<PacingAction>(state.Room.PacingActions);
            foreach (PacingAction action in actions)
            {
                action.TimesRun = 0;
            }
            random = new System.Random(state.Bomb.Seed);
            oneMinuteFired = state.GetTimeRemaining() <= 60f;
            lastActivityTime = GetBombTime();
            lastIdleEventTime = lastActivityTime;
            nextIdleCheckTime = lastActivityTime + IdleCheckInterval;

            global::Events.BombComponentEvents.OnComponentPass += OnComponentPass;
            global::Events.BombComponentEvents.OnComponentStrike += OnComponentStrike;
            isRunning = true;
            logger.InfoFormat("Pacing started with {0} actions.", actions.Count);
        }

        public void EndRound()
        {
            if (isRunning)
            {
                global::Events.BombComponentEvents.OnComponentPass -= OnComponentPass;
                global::Events.BombComponentEvents.OnComponentStrike -= OnComponentStrike;
                isRunning = false;
            }
        }
        #endregion
        #region Protected Methods

        protected void Update()
        {
            if (!isRunning)
            {
                return;
            }
            GameplayState state = GetGameplayState();
            if (state == null || state.Bomb == null)
            {
                EndRound();
                return;
            }

            if (!oneMinuteFired && state.GetTimeRemaining() <= 60f)
            {
                oneMinuteFired = true;
                Fire(PaceEvent.OneMinuteLeft, true);
            }

            float bombTime = GetBombTime();
            if (bombTime >= nextIdleCheckTime)
            {
                nextIdleCheckTime = bombTime + IdleCheckInterval;
                if (bombTime - lastActivityTime >= IdleTime && bombTime - lastIdleEventTime >= MinTimeBetweenIdleEvents && IsDoingWell(state) && random.NextDouble() < IdleEventChance)
                {
                    lastIdleEventTime = bombTime;
                    Fire(PaceEvent.Idle_DoingWell, false);
                }
            }
        }

        protected void OnDestroy()
        {
            EndRound();
        }

        /// <summary>
        /// Runs every action of the event, or one of those not yet run (picked at random).
        /// </summary>
        protected void Fire(PaceEvent paceEvent, bool all)
        {
            List<PacingAction> candidates = new List<PacingAction>();
            foreach (PacingAction action in actions)
            {
                if (action.EventType == paceEvent && (all || action.TimesRun == 0))
                {
                    candidates.Add(action);
                }
            }
            if (candidates.Count == 0)
            {
                return;
            }
            if (!all)
            {
                PacingAction chosen = candidates[random.Next(candidates.Count)];
                candidates.Clear();
                candidates.Add(chosen);
            }
            foreach (PacingAction action in candidates)
            {
                logger.InfoFormat("Pacing event {0}: {1}", paceEvent, action.Name);
                action.Execute();
            }
        }

        /// <summary>
        /// Ahead of the clock: the share of modules solved is at least the share of time used.
        /// </summary>
        protected bool IsDoingWell(GameplayState state)
        {
            int solvable = 0;
            int solved = 0;
            foreach (Bomb bomb in state.Bombs)
            {
                solvable += bomb.GetSolvableComponentCount();
                solved += bomb.GetSolvedComponentCount();
            }
            float total = state.GetTotalRoundTime();
            if (solvable == 0 || total <= 0f)
            {
                return false;
            }
            float timeUsed = 1f - Mathf.Clamp01(state.GetTimeRemaining() / total);
            return (float)solved / solvable >= timeUsed;
        }

        protected void OnComponentPass(BombComponent component, bool finalPass)
        {
            lastActivityTime = GetBombTime();
        }

        protected void OnComponentStrike(BombComponent component, bool finalStrike)
        {
            lastActivityTime = GetBombTime();
        }

        protected float GetBombTime()
        {
            GameplayState state = GetGameplayState();
            if (state == null || state.Bomb == null || state.Bomb.GetTimer() == null)
            {
                return 0f;
            }
            return state.Bomb.GetTimer().TimeElapsed;
        }

        protected GameplayState GetGameplayState()
        {
            return SceneManager.Instance != null ? SceneManager.Instance.GameplayState : null;
        }
        #endregion
    }
}
