/*
 * Generates NUM_MAZES random mazes of SIZE by SIZE cells as one MazeRuleSet. CreateRules calls
 * CarveMaze for each maze and then gives it two identifier cells taken from a shared pool of all
 * cell indices, so no two mazes share an identifier cell. CarveMaze starts with every wall
 * standing and opens walls with a depth-first walk from a random cell, giving a spanning tree with
 * no loops.
 */
using System.Collections.Generic;
using BombGame;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// Random mazes in which every cell can reach every other by exactly one way (carved by a
    /// random walk that backs up at dead ends), with identifier cells that no other maze uses.
    /// </summary>
    public class MazeRuleSetGenerator : AbstractRuleSetGenerator
    {
        public static readonly int SIZE = 6;

        public static readonly int NUM_MAZES = 6;

        protected static readonly Direction[] Directions = { Direction.Up, Direction.Down, Direction.Left, Direction.Right };

        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            MazeRuleSet rules = new MazeRuleSet();
            // Indices 0 to 35 encode x = i % SIZE and y = i / SIZE; for example, 20 becomes x 2, y
            // 3. Six mazes take twelve indices, so the pool never runs out.
            List<int> identifierCells = new List<int>();
            for (int i = 0; i < SIZE * SIZE; i++)
            {
                identifierCells.Add(i);
            }
            for (int m = 0; m < NUM_MAZES; m++)
            {
                MazeRuleSet.Maze maze = CarveMaze();
                int first = identifierCells[rand.Next(0, identifierCells.Count)];
                // Removing each pick before the next keeps the two cells of a maze distinct and
                // keeps them out of every later maze.
                identifierCells.Remove(first);
                int second = identifierCells[rand.Next(0, identifierCells.Count)];
                identifierCells.Remove(second);
                maze.IdentifierCells = new[]
                {
                    new MazeRuleSet.Cell { x = first % SIZE, y = first / SIZE },
                    new MazeRuleSet.Cell { x = second % SIZE, y = second / SIZE }
                };
                rules.Mazes.Add(maze);
            }
            return rules;
        }

        protected MazeRuleSet.Maze CarveMaze()
        {
            MazeRuleSet.Maze maze = new MazeRuleSet.Maze
            {
                WallRight = new bool[SIZE, SIZE],
                WallBelow = new bool[SIZE, SIZE]
            };
            // Every cell starts with its right and lower walls set. Walls on the outer edge are
            // never cleared, because the walk never leaves the grid.
            for (int x = 0; x < SIZE; x++)
            {
                for (int y = 0; y < SIZE; y++)
                {
                    maze.WallRight[x, y] = true;
                    maze.WallBelow[x, y] = true;
                }
            }
            bool[,] visited = new bool[SIZE, SIZE];
            Stack<MazeRuleSet.Cell> path = new Stack<MazeRuleSet.Cell>();
            path.Push(new MazeRuleSet.Cell { x = rand.Next(0, SIZE), y = rand.Next(0, SIZE) });
            visited[path.Peek().x, path.Peek().y] = true;
            // The stack is the current path. The top cell extends into a random unvisited
            // neighbour or, with none left, is popped so the walk backs up. The loop ends after
            // backing out past the start cell, by which point all 36 cells are visited and exactly
            // 35 walls are open.
            while (path.Count > 0)
            {
                MazeRuleSet.Cell cell = path.Peek();
                List<Direction> open = new List<Direction>();
                foreach (Direction direction in Directions)
                {
                    int nx = cell.x + MazeRuleSet.StepX(direction);
                    int ny = cell.y + MazeRuleSet.StepY(direction);
                    if (nx >= 0 && nx < SIZE && ny >= 0 && ny < SIZE && !visited[nx, ny])
                    {
                        open.Add(direction);
                    }
                }
                if (open.Count == 0)
                {
                    path.Pop();
                    continue;
                }
                Direction step = open[rand.Next(0, open.Count)];
                MazeRuleSet.Cell next = new MazeRuleSet.Cell { x = cell.x + MazeRuleSet.StepX(step), y = cell.y + MazeRuleSet.StepY(step) };
                // Each wall is stored once per pair of cells. Moving Up or Left clears the wall
                // recorded on the destination; moving Down or Right clears the one recorded on the
                // current cell.
                switch (step)
                {
                    case Direction.Up:
                        maze.WallBelow[next.x, next.y] = false;
                        break;
                    case Direction.Down:
                        maze.WallBelow[cell.x, cell.y] = false;
                        break;
                    case Direction.Left:
                        maze.WallRight[next.x, next.y] = false;
                        break;
                    default:
                        maze.WallRight[cell.x, cell.y] = false;
                        break;
                }
                // Marking a cell when it is pushed, not when it is popped, stops it from being
                // entered twice, which would open a second path.
                visited[next.x, next.y] = true;
                path.Push(next);
            }
            return maze;
        }
    }
}
