using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Run-time texture packing settings of a bomb: which shaders get which extra textures, and which
/// textures and shaders are never packed (see PrefabPackerCommon). Packing only merges draw calls;
/// this build draws nothing, so the component keeps the settings and packs nothing.
/// </summary>
public class TexturePacker : MonoBehaviour
{
	public List<ShaderSetting> ShaderSettings = new List<ShaderSetting>();

	public List<IgnoredTexture> IgnoredTextures = new List<IgnoredTexture>();

	public List<IgnoredShader> IgnoredShaders = new List<IgnoredShader>();
}
