using Assets.Scripts.Missions;
using System.Collections;

namespace Assets.Scripts.AutomatedTesting.Solvers
{
    /// <summary>
    /// Base of the bot's module solvers. The bot picks a solver by the module's ComponentType, asks
    /// whether the module is ready, then runs one solve or strike step at a time, choosing the
    /// module again between steps. A step presses through the bot's virtual gamepad, so the module
    /// judges every press just as it judges a player's.
    /// </summary>
    public abstract class AbstractSolver
    {
        protected DefuseBot defuseBot;

        /// <summary>
        /// The kind of module this solver handles.
        /// </summary>
        public ComponentTypeEnum ComponentType { get; protected set; }

        public AbstractSolver(DefuseBot bot, ComponentTypeEnum componentType)
        {
            defuseBot = bot;
            ComponentType = componentType;
        }

        /// <summary>
        /// Whether a step would be taken now. By default, once the module is active (the lights are
        /// on).
        /// </summary>
        public virtual bool IsReadyToBeSolved(BombComponent component)
        {
            return component.IsActive;
        }

        /// <summary>
        /// Whether the bot may turn to another module between steps. A solver whose answer is a
        /// sequence that must not be broken off says no.
        /// </summary>
        public virtual bool CanBeInterrupted()
        {
            return true;
        }

        /// <summary>
        /// Whether a strike step would cause a strike now. By default, any unsolved, solvable
        /// module that is ready: a solved module takes no more input, and a needy module is only
        /// solved, never struck on purpose.
        /// </summary>
        public virtual bool CanCauseStrike(BombComponent component)
        {
            return component.IsSolvable && !component.IsSolved && IsReadyToBeSolved(component);
        }

        /// <summary>
        /// Makes one correct input, or as many as belong together (e.g. a held button's release).
        /// </summary>
        public abstract IEnumerator PerformSolveStep(BombComponent component);

        /// <summary>
        /// Makes one wrong input on purpose.
        /// </summary>
        public abstract IEnumerator PerformStrikeStep(BombComponent component);
    }
}
