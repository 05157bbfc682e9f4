/*
 * Sizes a HUD bar with thickness MouseControls.SCREEN_BOUNDARY_PERCENT and an x scale spanning the
 * space between two such margins, plus the extra aspect width when Horizontal.
 */
using UnityEngine;

public class MouseGlanceBar : SizedAndAnchoredHUDObject
{
	public bool Horizontal = false;

	protected override void Scale(int screenWidth, int screenHeight)
	{
		Vector3 scale = new Vector3(MouseControls.SCREEN_BOUNDARY_PERCENT, MouseControls.SCREEN_BOUNDARY_PERCENT, MouseControls.SCREEN_BOUNDARY_PERCENT);
		scale.x = (1f - (MouseControls.SCREEN_BOUNDARY_PERCENT * 2f));

		if (Horizontal)
		{
			scale.x += ExtraWidth(screenWidth, screenHeight);
		}

		transform.localScale = scale;
	}
}
