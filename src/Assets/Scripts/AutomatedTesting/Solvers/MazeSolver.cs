using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using BombGame;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.AutomatedTesting.Solvers
{
    /// <summary>
    /// Walks the maze one move per step along the way the rules give towards the goal, or bumps
    /// into a wall to cause a strike.
    /// </summary>
    public class MazeSolver : AbstractSolver
    {
        protected static readonly Direction[] Directions = { Direction.Up, Direction.Down, Direction.Left, Direction.Right };

        public MazeSolver(DefuseBot bot) : base(bot, ComponentTypeEnum.Maze)
        {

        }

        public override IEnumerator PerformSolveStep(BombComponent component)
        {
            var maze = (MazeComponent)component;
            Direction direction = maze.IsActive && !maze.IsSolved ? RuleManager.Instance.MazeRuleSet.GetNextDirection(maze) : Direction.None;

            if (direction != Direction.None)
            {
                yield return defuseBot.ChangeToAndSelect(GetButton(maze, direction).GetComponent<Selectable>());
            }
            else
            {
                // Nothing to press: let a frame pass so the bot's loop does not spin.
                yield return null;
            }
        }

        public override IEnumerator PerformStrikeStep(BombComponent component)
        {
            var maze = (MazeComponent)component;
            Direction direction = maze.IsActive && !maze.IsSolved ? GetBlockedDirection(maze) : Direction.None;

            if (direction != Direction.None)
            {
                yield return defuseBot.ChangeToAndSelect(GetButton(maze, direction).GetComponent<Selectable>());
            }
            else
            {
                yield return null;
            }
        }

        /// <summary>
        /// A strike is possible while a wall or the maze's edge blocks one of the four moves.
        /// </summary>
        public override bool CanCauseStrike(BombComponent component)
        {
            return base.CanCauseStrike(component) && GetBlockedDirection((MazeComponent)component) != Direction.None;
        }

        /// <summary>
        /// The first way that is blocked from the current cell, or None when every way is open.
        /// </summary>
        protected Direction GetBlockedDirection(MazeComponent maze)
        {
            foreach (Direction direction in Directions)
            {
                if (!RuleManager.Instance.MazeRuleSet.CanMove(maze, direction))
                {
                    return direction;
                }
            }
            return Direction.None;
        }

        protected Component GetButton(MazeComponent maze, Direction direction)
        {
            switch (direction)
            {
                case Direction.Up:
                    return maze.ButtonUp;
                case Direction.Down:
                    return maze.ButtonDown;
                case Direction.Left:
                    return maze.ButtonLeft;
                default:
                    return maze.ButtonRight;
            }
        }
    }
}
