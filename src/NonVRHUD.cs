using UnityEngine;

/// <summary>
/// Screen-edge HUD for the non-VR controls: a glance bar and an arrow on each edge. The controls
/// set a value per part each frame (0 hidden, 0.5 near the edge, 1 on the edge or glancing), and
/// the HUD shows each part at that opacity.
/// </summary>
public class NonVRHUD : MonoBehaviour
{
	public Renderer TopBar;
	public Renderer BottomBar;
	public Renderer LeftBar;
	public Renderer RightBar;
	public Renderer TopArrow;
	public Renderer BottomArrow;
	public Renderer LeftArrow;
	public Renderer RightArrow;

	public float TopBarValue { get; set; }
	public float BottomBarValue { get; set; }
	public float LeftBarValue { get; set; }
	public float RightBarValue { get; set; }
	public float TopArrowValue { get; set; }
	public float BottomArrowValue { get; set; }
	public float LeftArrowValue { get; set; }
	public float RightArrowValue { get; set; }

	/// <summary>
	/// Runs after the controls' Update, so the values of this frame are shown.
	/// </summary>
	protected void LateUpdate()
	{
		Show(TopBar, TopBarValue);
		Show(BottomBar, BottomBarValue);
		Show(LeftBar, LeftBarValue);
		Show(RightBar, RightBarValue);
		Show(TopArrow, TopArrowValue);
		Show(BottomArrow, BottomArrowValue);
		Show(LeftArrow, LeftArrowValue);
		Show(RightArrow, RightArrowValue);
	}

	/// <summary>
	/// A part with no renderer assigned is skipped; a value of 0 turns the renderer off.
	/// </summary>
	protected void Show(Renderer part, float value)
	{
		if (part == null)
		{
			return;
		}

		float alpha = Mathf.Clamp01(value);
		part.enabled = alpha > 0f;
		if (part.enabled)
		{
			Color color = part.material.color;
			color.a = alpha;
			part.material.color = color;
		}
	}
}
