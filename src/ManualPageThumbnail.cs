/*
 * Shows one page thumbnail in the grid view and animates its selection state. On select, it
 * reports its Index and RowIndex to the grid view, tweens its scale up to ScaleWhenSelected and
 * moves 0.01 in negative local z; on deselect, it tweens back and restores its position.
 * SetGridViewParent must be called before any interaction.
 */
using UnityEngine;

public class ManualPageThumbnail : MonoBehaviour
{
	public string DisplayText;

	public int Index;

	public int RowIndex;

	protected InteractiveManualGridView gridViewParent;

	protected float currentScale;
	protected float originalScale;
	protected Vector3 originalLocalPosition;

	public float ScaleWhenSelected = 0.3f;
	public float SelectionScaleTimeIn = 0.35f;
	public float SelectionScaleTimeOut = 0.15f;

	void Awake()
	{
		// The y scale is the reference; UpdateScale derives x from it.
		originalScale = transform.localScale.y;
		currentScale = originalScale;
	}

	public void Reset()
	{
		transform.localPosition = originalLocalPosition;
	}

	public void SetLocalPosition(Vector3 pos)
	{
		transform.localPosition = pos;
		originalLocalPosition = pos;
	}

	public void SetGridViewParent(InteractiveManualGridView gridView)
	{
		gridViewParent = gridView;
	}

	public void SetMaterial(Material mat)
	{
		GetComponent<Renderer>().sharedMaterial = mat;
	}

	public bool OnInteract()
	{
		return gridViewParent.SwitchToLargeManualPageView();
	}

	public void OnSelect()
	{
		gridViewParent.SetCurrentSelection(Index);
		gridViewParent.SetCurrentRow(RowIndex);

		// Cancelling first keeps two tweens from driving the scale at once; starting from
		// currentScale lets an interrupted tween carry on from where it stopped.
		LeanTween.cancel(gameObject);
		LeanTween.value(gameObject, UpdateScale, currentScale, ScaleWhenSelected, SelectionScaleTimeIn)
			.setEase(LeanTweenType.easeInCubic);

		transform.localPosition = originalLocalPosition - new Vector3(0.0f, 0.0f, 0.01f);
	}

	public void OnDeselect( Selectable selectable )
	{
		LeanTween.cancel(gameObject);
		LeanTween.value(gameObject, UpdateScale, currentScale, originalScale, SelectionScaleTimeOut);

		transform.localPosition = originalLocalPosition;
	}

	protected void UpdateScale(float val)
	{
		currentScale = val;
		// X keeps a fixed ratio to the height, e.g. val 0.3 gives x ≈ 0.232.
		transform.localScale = new Vector3(val * 0.77272725f, val, val);
	}
}
