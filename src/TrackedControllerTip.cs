/*
 * Shows a VR controller tip as either a sphere or a laser pointer, and drives the sphere's
 * animation and highlight from a tip state. Awake starts it as a hidden sphere. Update keeps the
 * laser shown only while the controller reports itself as a laser controller, and ChangeTipState
 * acts only in sphere mode.
 */
using UnityEngine;

public class TrackedControllerTip : MonoBehaviour {

	public enum TipStateEnum {
		Idle,
		Holdable,
		Selectable,
		Interactive,
		Hidden,
	}
	public enum TipModeEnum
	{
		Sphere,
		Laser
	}

	public string DebugMessage;
	public MeshRenderer TipRenderer;
	public SteamVR_LaserPointer LaserPointer;
	public KTTrackedController TrackedController;
	public Animator Animator;

	public TipModeEnum TipMode { get; protected set; }

	protected TipStateEnum currentTipState;
	protected Highlightable tipHighlight;

	private void Awake()
	{
		// Fetched before ChangeTipState runs, since every state calls On or Off on this highlight.
		tipHighlight = TipRenderer.GetComponent<Highlightable>();
		SetTipMode(TipModeEnum.Sphere);
		ChangeTipState(TipStateEnum.Hidden);
	}

	public void SetTipMode(TipModeEnum mode)
	{
		TipMode = mode;

		switch (mode)
		{
			case TipModeEnum.Laser:
				LaserPointer.gameObject.SetActive(TrackedController.IsLaserController());
				TipRenderer.enabled = false;
				break;
			case TipModeEnum.Sphere:
			default:
				LaserPointer.gameObject.SetActive(false);
				TipRenderer.enabled = true;
				break;
		}
	}

	private void Update()
	{
		if (TipMode == TipModeEnum.Laser)
		{
			LaserPointer.gameObject.SetActive(TrackedController.IsLaserController());
		}
	}

	/// <summary>
	/// In laser mode the call is ignored and currentTipState keeps its old value.
	/// </summary>
	public void ChangeTipState(TipStateEnum tipState) {
		if(TipMode == TipModeEnum.Sphere)
		{
			currentTipState = tipState;
			switch(currentTipState) {
				case TipStateEnum.Idle:
					TipRenderer.enabled = true;
					// Each state replays its animation on layer 0 from time 0, so repeating a
					// state restarts it.
					Animator.Play("Idle", 0, 0f);
					tipHighlight.Off();
					break;
				case TipStateEnum.Selectable:
					TipRenderer.enabled = true;
					Animator.Play("SelectionHighlight", 0, 0f);
					tipHighlight.On(Highlightable.HighlightTypeEnum.Selection);
					break;
				case TipStateEnum.Interactive:
					TipRenderer.enabled = true;
					Animator.Play("InteractionHighlight", 0, 0f);
					tipHighlight.On(Highlightable.HighlightTypeEnum.Interaction);
					break;
				case TipStateEnum.Holdable:
					TipRenderer.enabled = true;
					// Holdable reuses the selection animation but leaves the highlight off.
					Animator.Play("SelectionHighlight", 0, 0f);
					tipHighlight.Off();
					break;
				case TipStateEnum.Hidden:
					TipRenderer.enabled = false;
					Animator.Play("Idle", 0, 0f);
					tipHighlight.Off();
					break;
			}
		}
	}
}
