/*
 * Positions a TextMesh between ScrollRegionMin and ScrollRegionMax, either centered or stepping
 * left on a coroutine and restarting at the right edge once fully past the region. The On, Scroll
 * and Text setters keep the coroutine, position and measured bounds in step; Awake measures the
 * initial text and switches on.
 */
using System.Collections;
using UnityEngine;

public class DotMatrixDisplay : MonoBehaviour
{
	public TextMesh DisplayTextMesh;
	public float ScrollPauseSeconds = 0.1f;
	public float ScrollStepSize = 0.0152089f;
	public bool On
	{
		get { return on; }
		set
		{
			if(on != value)
			{
				on = value;
				DisplayTextMesh.gameObject.SetActive(on);
				// Every switch-on starts from the right edge, then scrolls or centers.
				ResetTextOffset();
				if(on)
				{
					if(scroll)
					{
						StartCoroutine(ScrollText());
					}
					else
					{
						CenterText();
					}
				}
				else
				{
					// This stops every coroutine on the component, not only the scroll.
					StopAllCoroutines();
				}
			}
		}
	}
	public bool Scroll
	{
		get { return scroll; }
		set
		{
			if(scroll != value)
			{
				scroll = value;
				// Turning scroll off freezes the text where it is; it is recentered only when Text
				// or On next change.
				if(scroll)
				{
					if(on)
					{
						StartCoroutine(ScrollText());
					}
				}
				else
				{
					StopAllCoroutines();
				}
			}
		}
	}
	public string Text
	{
		get { return DisplayTextMesh.text; }
		set
		{
			DisplayTextMesh.text = value;
			// Bounds are remeasured first because CenterText uses the new text's width.
			MeasureTextBounds();
			ResetTextOffset();
			if(on && !scroll)
			{
				CenterText();
			}
		}
	}

	public float ScrollRegionMin;
	public float ScrollRegionMax;

	protected bool on;
	protected bool scroll = true;
	protected Bounds localTextBounds;

	protected virtual void Awake()
	{
		MeasureTextBounds();
		On = true;
	}

	protected virtual void MeasureTextBounds()
	{
		// A throwaway copy at zero position with identity rotation gives bounds that reflect the
		// text alone, not the display's placement.
		TextMesh textInstance = Instantiate(DisplayTextMesh);
		textInstance.transform.localRotation = Quaternion.identity;
		textInstance.transform.localPosition = Vector3.zero;
		localTextBounds = textInstance.GetComponent<Renderer>().bounds;
		Destroy(textInstance.gameObject);
	}

	public virtual void ResetTextOffset()
	{
		Vector3 pos = DisplayTextMesh.transform.localPosition;
		pos.x = ScrollRegionMax;
		DisplayTextMesh.transform.localPosition = pos;
	}

	public virtual void CenterText()
	{
		Vector3 pos = DisplayTextMesh.transform.localPosition;
		// Example: region -0.1 to 0.1 with extents 0.03 gives x = -0.03.
		pos.x = (ScrollRegionMin + ScrollRegionMax) / 2f - localTextBounds.extents.x;
		DisplayTextMesh.transform.localPosition = pos;
	}

	protected virtual IEnumerator ScrollText()
	{
		while(true)
		{
			yield return new WaitForSeconds(ScrollPauseSeconds);
			Vector3 newPosition = DisplayTextMesh.transform.localPosition;
			newPosition.x -= ScrollStepSize;
			// Restarts once x falls below ScrollRegionMin minus the text's full width.
			if(newPosition.x < ScrollRegionMin - localTextBounds.extents.x * 2)
			{
				ResetTextOffset();
			}
			else
			{
				DisplayTextMesh.transform.localPosition = newPosition;
			}
		}
	}

	protected virtual void OnDrawGizmosSelected()
	{
		Gizmos.DrawLine(transform.position - (Vector3.right * -1 * ScrollRegionMin + Vector3.forward * .025f), transform.position - (Vector3.right * -1 * ScrollRegionMin - Vector3.forward * .025f));
		Gizmos.DrawLine(transform.position - (Vector3.right * -1 * ScrollRegionMax + Vector3.forward * .025f), transform.position - (Vector3.right * -1 * ScrollRegionMax - Vector3.forward * .025f));
	}


	public string debugText;
	[ContextMenu("Debug text")]
	protected virtual void DebugText()
	{
		Text = debugText;
	}

	[ContextMenu("Debug Toggle")]
	protected virtual void DebugToggleOnOff()
	{
		On = !on;
	}

	[ContextMenu("Debug Toggle Scroll")]
	protected virtual void DebugToggleScroll()
	{
		Scroll = !scroll;
	}
}
