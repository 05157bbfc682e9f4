/*
 * Scales and anchors a HUD element, treating the vertical range -0.5 to 0.5 as the screen, and
 * redoes both whenever the platform reports a new resolution. Scale always runs before Position,
 * because Position reads the resulting localScale.
 */
using UnityEngine;
using Assets.Scripts.Platform;

public class SizedAndAnchoredHUDObject : MonoBehaviour
{
	public enum VertAnchor
	{
		Top,
		Middle,
		Bottom
	}

	public VertAnchor VerticalAnchor = VertAnchor.Top;

	public enum HorizAnchor
	{
		Left,
		Center,
		Right
	}

	public HorizAnchor HorizontalAnchor = HorizAnchor.Left;

	protected AbstractPlatformUtil abstractPlatformUtil;

	/// <summary>
	/// Width beyond a square screen, measured in screen heights: for 1920x1080 it is (1920 - 1080)
	/// / 1080 ≈ 0.78.
	/// </summary>
	protected float ExtraWidth(int screenWidth, int screenHeight)
	{
		return ((float)(screenWidth - screenHeight)) / ((float)screenHeight);
	}

	protected virtual void Start()
	{
		Scale(Screen.width, Screen.height);
		Position(Screen.width, Screen.height);
		AbstractPlatformUtil.Instance.OnResolutionChange += OnResolutionChange;
		// Kept so OnDestroy unsubscribes from the same instance; if Start never ran, it stays null
		// and no unsubscribe happens.
		abstractPlatformUtil = AbstractPlatformUtil.Instance;
	}

	protected virtual void OnDestroy()
	{
		if (abstractPlatformUtil != null)
		{
			abstractPlatformUtil.OnResolutionChange -= OnResolutionChange;
		}
	}

	protected virtual void OnResolutionChange(int newScreenWidth, int newScreenHeight, bool fullScreen)
	{
		Scale(newScreenWidth, newScreenHeight);
		Position(newScreenWidth, newScreenHeight);
	}

	protected virtual void Scale(int screenWidth, int screenHeight)
	{
		transform.localScale = new Vector3(MouseControls.SCREEN_BOUNDARY_PERCENT, MouseControls.SCREEN_BOUNDARY_PERCENT, MouseControls.SCREEN_BOUNDARY_PERCENT);
	}

	protected virtual void Position(int screenWidth, int screenHeight)
	{
		Vector3 position = transform.localPosition;

		switch(VerticalAnchor)
		{
		case VertAnchor.Top:
			// Puts the element's top edge at 0.5; with scale.y 0.1 this gives y 0.45.
			position.y = 0.5f - (transform.localScale.y / 2f);
			break;
		case VertAnchor.Middle:
			position.y = 0;
			break;
		case VertAnchor.Bottom:
			position.y = -0.5f + (transform.localScale.y / 2f);
			break;
		}

		switch(HorizontalAnchor)
		{
		case HorizAnchor.Left:
			position.x = -(0.5f - (transform.localScale.y / 2f)) - (ExtraWidth(screenWidth, screenHeight)/2f);
			break;
		case HorizAnchor.Center:
			position.x = 0;
			break;
		case HorizAnchor.Right:
			// With scale.y 0.1 at 1920x1080, x ≈ 0.45 + 0.39 = 0.84.
			position.x = 0.5f - (transform.localScale.y / 2f) + (ExtraWidth(screenWidth, screenHeight) / 2f);
			break;
		default:
			break;
		}

		transform.localPosition = position;
	}
}
