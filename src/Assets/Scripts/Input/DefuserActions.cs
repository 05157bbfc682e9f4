using InControl;

namespace Assets.Scripts.Input
{
	/// <summary>
	/// Only creates the named actions; bindings are added by the owning controls so each platform
	/// can choose its buttons.
	/// </summary>
	public class DefuserActions : PlayerActionSet
	{
		// Used to select the next element in an element selection.
		public PlayerAction ChangeSelectionLeft;
		public PlayerAction ChangeSelectionRight;
		public PlayerAction ChangeSelectionUp;
		public PlayerAction ChangeSelectionDown;
		public PlayerTwoAxisAction ChangeSelection;

		// Used to tilt the bomb, rotate a port, or to menu swipe to change pages.
		public PlayerAction RotateLeft;
		public PlayerAction RotateRight;
		public PlayerAction RotateUp;
		public PlayerAction RotateDown;
		public PlayerTwoAxisAction Rotate;

		// Used to select or deselect something, rotate around while inspecting or looking at menus, or can interact with certain buttons.
		// Select will also be used to pick something up to be inspected.
		public PlayerAction Select;
		public PlayerAction Deselect;

		// Used with right analog stick to rotate the camera or may be used to rotate the bomb while inspecting, depending on platform.
		public PlayerAction LookAroundToggle;

		// May be used to toggle inspecting for bomb parts, depending on platform.
		public PlayerAction InspectToggle;

		// This can be used to access the options menu or pause an in-game menu.
		public PlayerAction Menu;

		// Initialize.
		public DefuserActions()
        {
			ChangeSelectionLeft = CreatePlayerAction("Change Selection Left");
			ChangeSelectionRight = CreatePlayerAction("Change Selection Right");
			ChangeSelectionUp = CreatePlayerAction("Change Selection Up");
			ChangeSelectionDown = CreatePlayerAction("Change Selection Down");
			// The two-axis action takes negative then positive for each axis, so Down comes before
			// Up to make pushing up give a positive Y.
			ChangeSelection = CreateTwoAxisPlayerAction(ChangeSelectionLeft, ChangeSelectionRight, ChangeSelectionDown, ChangeSelectionUp);

			RotateLeft = CreatePlayerAction("Rotate Left");
			RotateRight = CreatePlayerAction("Rotate Right");
			RotateUp = CreatePlayerAction("Rotate Up");
			RotateDown = CreatePlayerAction("Rotate Down");
			// Same argument order as ChangeSelection: Down is the negative Y side, Up the
			// positive.
			Rotate = CreateTwoAxisPlayerAction(RotateLeft, RotateRight, RotateDown, RotateUp);

			Select = CreatePlayerAction("Select");
			Deselect = CreatePlayerAction("Deselect");
			LookAroundToggle = CreatePlayerAction("Look Around Toggle");
			InspectToggle = CreatePlayerAction("Inspect Toggle");
			Menu = CreatePlayerAction("Menu");
        }
	}
}
