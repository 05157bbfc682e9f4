using UnityEngine;
using UnityEngine.Rendering;

namespace Assets.Scripts.Lightmapping
{
	/// <summary>
	/// A renderer's settings from before baking changed them, so they can be restored afterwards.
	/// </summary>
	public class OriginalRendererState
	{
		public Renderer renderer;
		public ShadowCastingMode shadowCastingMode;
		public bool receiveShadows;
		public Material[] sharedMaterials;
		public bool useLightProbes;
	}
}
