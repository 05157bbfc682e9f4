using System;
using UnityEngine;

namespace Assets.Scripts.Lightmapping
{
	/// <summary>
	/// Which lightmap a renderer samples and where in it, saved per light configuration so that
	/// switching configurations can put every renderer back on its own baked lightmap.
	/// </summary>
	[Serializable]
	public class RendererInfo
	{
		public Renderer renderer;
		public int lightmapIndex;
		public Vector4 lightmapOffsetScale;
	}
}
