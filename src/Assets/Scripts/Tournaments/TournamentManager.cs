using System;
using System.IO;
using Assets.Scripts.Records;
using log4net;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scripts.Tournaments
{
    /// <summary>
    /// Holds the tournament being played, if any, and keeps its progress in a file in the
    /// persistent data folder, so a tournament goes on after a restart.
    /// </summary>
    public class TournamentManager
    {
        #region Protected Fields

        protected static ILog logger = LogManager.GetLogger(typeof(TournamentManager));

        protected static TournamentManager instance;

        protected Tournament currentTournament;
        #endregion
        #region Public Fields

        public static readonly string TOURNAMENT_FILENAME = "tournament.json";
        #endregion
        #region Public Properties

        public static TournamentManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TournamentManager();
                }
                return instance;
            }
        }

        public bool Initialized { get; protected set; }

        /// <summary>
        /// The tournament being played; setting it saves it, setting null ends tournament play.
        /// </summary>
        public Tournament CurrentTournament
        {
            get { return currentTournament; }
            set
            {
                currentTournament = value;
                Save();
            }
        }

        /// <summary>
        /// A tournament is set, so the setup room is laid out for tournament play.
        /// </summary>
        public bool IsActive
        {
            get { return currentTournament != null; }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Loads the saved tournament progress, if there is any.
        /// </summary>
        public void Initialize()
        {
            currentTournament = null;
            string path = GetFilePath();
            if (File.Exists(path))
            {
                try
                {
                    currentTournament = JsonConvert.DeserializeObject<Tournament>(File.ReadAllText(path));
                    logger.InfoFormat("Loaded tournament: {0}", currentTournament);
                }
                catch (Exception e)
                {
                    logger.ErrorFormat("Failed to load tournament from {0}: {1}", path, e.Message);
                }
            }
            Initialized = true;
        }

        /// <summary>
        /// A tournament has started and has rounds left to play.
        /// </summary>
        public bool IsRunningTournament()
        {
            return currentTournament != null && currentTournament.IsStarted && !currentTournament.IsComplete;
        }

        /// <summary>
        /// Keeps the finished round's result for the current team.
        /// </summary>
        public void RecordGameResult(GameRecord record)
        {
            if (!IsRunningTournament() || record == null)
            {
                return;
            }
            logger.InfoFormat("Tournament result for {0}: {1} after {2} s", currentTournament.GetCurrentTeamName(), record.Result, record.TimeElapsed);
            currentTournament.RecordResult(record);
            Save();
        }

        /// <summary>
        /// Writes the tournament's progress, or removes the file when no tournament is set.
        /// </summary>
        public void Save()
        {
            string path = GetFilePath();
            try
            {
                if (currentTournament == null)
                {
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                    return;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonConvert.SerializeObject(currentTournament, Formatting.Indented));
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Failed to save tournament to {0}: {1}", path, e.Message);
            }
        }

        public override string ToString()
        {
            return currentTournament != null ? currentTournament.ToString() : "No tournament";
        }
        #endregion
        #region Protected Methods

        protected string GetFilePath()
        {
            return Path.Combine(Application.persistentDataPath, TOURNAMENT_FILENAME);
        }
        #endregion
    }
}
