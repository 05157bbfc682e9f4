/*
 * Serializable per-shader packing settings. ShouldSkipMaterial takes the first entry whose Shader
 * matches and requires each AdditionalTextures name to resolve to a Texture2D sized like the main
 * texture.
 */
using System;
using UnityEngine;

[Serializable]
public class ShaderSetting
{
	public Shader Shader;

    [Tooltip("Should be true for lightmapped shaders. When true, UV2 will be copied from UV1 if they don't already exist.")]
    public bool UsesUV2;

    [Tooltip("The identifying names of any textures this shader uses, other than the \"main\" texture.")]
    public string[] AdditionalTextures;

	/// <summary>
	/// New entries default to bilinear filtering unless it is changed in the inspector.
	/// </summary>
	public FilterMode FilterMode = FilterMode.Bilinear;

	[Tooltip("Use this to change the render queue of the resulting material to be different than the shader's default render queue. Can be useful if you want to prevent batching-breaking sorting on a tranparent render queue when you're sure what order you want to render.")]
	public int RenderQueueOffset;
}
