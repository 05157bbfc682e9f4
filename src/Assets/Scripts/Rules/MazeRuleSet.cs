using System.Collections.Generic;
using BombGame;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// Square mazes of MazeRuleSetGenerator.SIZE cells, x from the left and y from the top. Each
    /// has walls between cells and two identifier cells that tell it apart from the others.
    /// </summary>
    public class MazeRuleSet : AbstractRuleSet
    {
        public struct Cell
        {
            public int x;
            public int y;
        }

        public class Maze
        {
            public Cell[] IdentifierCells;

            /// <summary>
            /// [x, y]: a wall on the right of the cell.
            /// </summary>
            public bool[,] WallRight;

            /// <summary>
            /// [x, y]: a wall below the cell.
            /// </summary>
            public bool[,] WallBelow;
        }

        public List<Maze> Mazes = new List<Maze>();

        public static int StepX(Direction direction)
        {
            return direction == Direction.Right ? 1 : (direction == Direction.Left ? -1 : 0);
        }

        public static int StepY(Direction direction)
        {
            return direction == Direction.Down ? 1 : (direction == Direction.Up ? -1 : 0);
        }

        public bool CanMove(MazeComponent component, Direction direction)
        {
            return CanMove(Mazes[component.MazeIndex], component.CurrentX, component.CurrentY, direction);
        }

        /// <summary>
        /// No wall in the way and not off the grid.
        /// </summary>
        public static bool CanMove(Maze maze, int x, int y, Direction direction)
        {
            int size = maze.WallRight.GetLength(0);
            switch (direction)
            {
                case Direction.Up:
                    return y > 0 && !maze.WallBelow[x, y - 1];
                case Direction.Down:
                    return y < size - 1 && !maze.WallBelow[x, y];
                case Direction.Left:
                    return x > 0 && !maze.WallRight[x - 1, y];
                case Direction.Right:
                    return x < size - 1 && !maze.WallRight[x, y];
                default:
                    return false;
            }
        }

        /// <summary>
        /// The first move on the shortest way to the goal; None at the goal.
        /// </summary>
        public Direction GetNextDirection(MazeComponent component)
        {
            Maze maze = Mazes[component.MazeIndex];
            int size = maze.WallRight.GetLength(0);
            // Searched back from the goal, so each cell knows which move brings it closer.
            Direction[,] towardsGoal = new Direction[size, size];
            bool[,] seen = new bool[size, size];
            Queue<Cell> queue = new Queue<Cell>();
            queue.Enqueue(new Cell { x = component.GoalX, y = component.GoalY });
            seen[component.GoalX, component.GoalY] = true;
            Direction[] directions = { Direction.Up, Direction.Down, Direction.Left, Direction.Right };
            while (queue.Count > 0)
            {
                Cell cell = queue.Dequeue();
                foreach (Direction direction in directions)
                {
                    if (!CanMove(maze, cell.x, cell.y, direction))
                    {
                        continue;
                    }
                    int nx = cell.x + StepX(direction);
                    int ny = cell.y + StepY(direction);
                    if (!seen[nx, ny])
                    {
                        seen[nx, ny] = true;
                        towardsGoal[nx, ny] = Opposite(direction);
                        queue.Enqueue(new Cell { x = nx, y = ny });
                    }
                }
            }
            if (component.CurrentX == component.GoalX && component.CurrentY == component.GoalY || !seen[component.CurrentX, component.CurrentY])
            {
                return Direction.None;
            }
            return towardsGoal[component.CurrentX, component.CurrentY];
        }

        protected static Direction Opposite(Direction direction)
        {
            switch (direction)
            {
                case Direction.Up:
                    return Direction.Down;
                case Direction.Down:
                    return Direction.Up;
                case Direction.Left:
                    return Direction.Right;
                default:
                    return Direction.Left;
            }
        }
    }
}
