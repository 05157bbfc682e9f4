/*
 * Runs one maze puzzle. Start picks a maze from the rule set, a random start cell and a different
 * goal cell, and places the markers on the face. Every arrow press goes through Move, which asks
 * the rule set whether the step is allowed, strikes if not, and otherwise shifts the current cell
 * and passes once it equals the goal.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using BombGame;
using UnityEngine;

/// <summary>
/// The maze module: one of the maze rule set's mazes, known by where its two identifier marks
/// are. The arrow buttons move the current mark a cell at a time; moving into a wall or off the
/// grid strikes, and reaching the goal passes.
/// </summary>
public class MazeComponent : BombComponent
{
	public KeypadButton ButtonUp;
	public KeypadButton ButtonDown;
	public KeypadButton ButtonLeft;
	public KeypadButton ButtonRight;

	public Transform CurrentMarker;
	public Transform GoalMarker;
	public Transform[] IdentifierMarkers;

	/// <summary>
	/// Distance between cell centres on the module face.
	/// </summary>
	public float CellSize = 0.014f;

	public int MazeIndex { get; protected set; }

	public int CurrentX { get; protected set; }
	public int CurrentY { get; protected set; }

	public int GoalX { get; protected set; }
	public int GoalY { get; protected set; }

	protected override void Awake()
	{
		base.Awake();
		ComponentType = ComponentTypeEnum.Maze;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Handlers are added here and removed in OnDisable, so disabling and re-enabling never
		// leaves a button calling Move twice.
		ButtonUp.OnInteract += OnUp;
		ButtonDown.OnInteract += OnDown;
		ButtonLeft.OnInteract += OnLeft;
		ButtonRight.OnInteract += OnRight;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		ButtonUp.OnInteract -= OnUp;
		ButtonDown.OnInteract -= OnDown;
		ButtonLeft.OnInteract -= OnLeft;
		ButtonRight.OnInteract -= OnRight;
	}

	protected override void Start()
	{
		base.Start();
		MazeRuleSet ruleSet = RuleManager.Instance.MazeRuleSet;
		MazeIndex = Random.Range(0, ruleSet.Mazes.Count);
		int size = MazeRuleSetGenerator.SIZE;
		CurrentX = Random.Range(0, size);
		CurrentY = Random.Range(0, size);
		// Redrawing until the goal differs from the start keeps the module from beginning already
		// at its goal.
		do
		{
			GoalX = Random.Range(0, size);
			GoalY = Random.Range(0, size);
		}
		while (GoalX == CurrentX && GoalY == CurrentY);

		MazeRuleSet.Maze maze = ruleSet.Mazes[MazeIndex];
		// Only as many identifier marks are placed as there are both markers and identifier cells;
		// any extras on either side are left alone.
		for (int i = 0; i < IdentifierMarkers.Length && i < maze.IdentifierCells.Length; i++)
		{
			PlaceMarker(IdentifierMarkers[i], maze.IdentifierCells[i].x, maze.IdentifierCells[i].y);
		}
		PlaceMarker(CurrentMarker, CurrentX, CurrentY);
		PlaceMarker(GoalMarker, GoalX, GoalY);
		logger.DebugFormat("Maze {0}: from {1},{2} to {3},{4}", MazeIndex, CurrentX, CurrentY, GoalX, GoalY);
	}

	protected void PlaceMarker(Transform marker, int x, int y)
	{
		// Cells are centred on the face. With a SIZE of 6, middle is 2.5, so column 0 lands 2.5
		// cells left of centre and row 0 lands 2.5 cells towards positive z, with rows growing
		// towards negative z.
		float middle = (MazeRuleSetGenerator.SIZE - 1) * 0.5f;
		marker.localPosition = new Vector3((x - middle) * CellSize, marker.localPosition.y, (middle - y) * CellSize);
	}

	protected void OnUp(InteractiveObject button)
	{
		Move(Direction.Up);
	}

	protected void OnDown(InteractiveObject button)
	{
		Move(Direction.Down);
	}

	protected void OnLeft(InteractiveObject button)
	{
		Move(Direction.Left);
	}

	protected void OnRight(InteractiveObject button)
	{
		Move(Direction.Right);
	}

	public void Move(Direction direction)
	{
		if (!IsActive || IsSolved || Bomb.HasDetonated)
		{
			return;
		}
		// A blocked step strikes without moving the marker.
		if (!RuleManager.Instance.MazeRuleSet.CanMove(this, direction))
		{
			logger.DebugFormat("Blocked moving {0} from {1},{2}", direction, CurrentX, CurrentY);
			HandleStrike(InteractionTypeEnum.PushButton);
			return;
		}
		CurrentX += MazeRuleSet.StepX(direction);
		CurrentY += MazeRuleSet.StepY(direction);
		PlaceMarker(CurrentMarker, CurrentX, CurrentY);
		if (CurrentX == GoalX && CurrentY == GoalY)
		{
			HandlePass();
		}
	}
}
