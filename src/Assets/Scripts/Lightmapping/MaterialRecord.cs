using UnityEngine;

namespace Assets.Scripts.Lightmapping
{
	/// <summary>
	/// Helper class to store shader and render queue information about a material.
	/// </summary>
	public class MaterialRecord
	{
		public Shader OldShader;
		/// <summary>
		/// -1 marks that no render queue has been recorded.
		/// </summary>
		public int OldRenderQueue = -1;
	}
}
