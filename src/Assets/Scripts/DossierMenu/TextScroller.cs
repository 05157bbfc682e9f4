/*
 * Scrolls TextMeshPro text vertically by writing an offset into its font material instead of
 * moving the transform; Update integrates the speed set by HandleAnalog and wraps at both ends,
 * and LateUpdate pushes the offset to the material.
 */
using UnityEngine;
using System;
using TMPro;

namespace Assets.Scripts.DossierMenu
{
	public class TextScroller : MonoBehaviour
	{
		public TextMeshPro Text;
		public float ClipTop, ClipBottom;

		[Tooltip("Amount that analog input (e.g. controller) is scaled by.")]
		public float ScrollSpeedInputScale = 0.75f;
        [Tooltip("Global scale factor for scrolling speed. e.g. lower for Credits, higher for licenses.")]
        public float ScrollSpeedModifier;

		protected float currentScrollSpeed, offsetY;
		protected float pauseTimer;
		protected static readonly float MIN_OFFSET = -0.1f;
		protected static readonly float PAUSE_TIME = 1f;
		protected static readonly float AUTO_SCROLL_SPEED = 0.1f;
		protected Material currentSharedMaterial, currentMaterial;

		public void Reset()
		{
			offsetY = MIN_OFFSET;
			currentScrollSpeed = AUTO_SCROLL_SPEED;
			UpdateMaterial();
		}

		public void HandleAnalog(InteractiveObject obj, float horizontal, float vertical)
		{
			// Inputs within 0.2 of zero count as idle; vertical 0.5 gives speed 0.375, and any
			// push restarts the pause before auto-scroll resumes.
			if(Math.Abs(vertical) > 0.2f)
			{
				currentScrollSpeed = vertical * ScrollSpeedInputScale;
				pauseTimer = PAUSE_TIME;
			}
			else if(pauseTimer <= 0)
			{
				currentScrollSpeed = AUTO_SCROLL_SPEED;
			}
			else
			{
				currentScrollSpeed = 0;
			}
		}

		// Update is called once per frame
		protected void Update()
		{
			float dt = Time.deltaTime;
			offsetY += currentScrollSpeed * ScrollSpeedModifier * dt;

			if(pauseTimer > 0)
			{
				pauseTimer -= dt;
			}

			// Past the text height plus 0.2 the scroll restarts from the top; going above
			// MIN_OFFSET jumps to near the end instead.
			if(offsetY > Text.bounds.size.y + 0.2f)
			{
				Reset();
			}
			else if(offsetY < MIN_OFFSET)
			{
				offsetY = Text.bounds.size.y + 0.05f;
			}
		}

		protected void LateUpdate()
		{
			UpdateMaterial();
		}

		protected void UpdateMaterial()
		{
			// Clip settings are put on a new material instance only when the shared material
			// changes; the offset is written on every call.
			if(Text.fontSharedMaterial != currentSharedMaterial)
			{
				currentSharedMaterial = Text.fontSharedMaterial;
				currentMaterial = Text.fontMaterial;

				currentMaterial.SetFloat("_MaskSoftnessY", 0.02f);
				currentMaterial.SetColor("_ClipRect", new Color(-32767, ClipBottom, 32767, ClipTop));
			}

			if(currentMaterial != null)
			{
				currentMaterial.SetFloat("_VertexOffsetY", offsetY);
			}
		}
	}
}
