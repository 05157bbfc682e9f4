/*
 * Splits materials into atlas-sized batches and hands each batch to a caller-supplied pack method,
 * which fills a shared material-to-UV-rect map. It also decides which materials are unfit for
 * packing. BundleAndPackMaterials either passes everything to the packer at once or sorts
 * materials by main texture size and greedily fills batches against a MaxAtlasSize square.
 * ShouldSkipMaterial runs an ordered chain of checks, and the first failing check decides the
 * result. DeleteDuplicates is a standalone helper that keeps the first occurrence of each element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrefabPackerCommon
{
	/// <summary>
	/// Receives one batch of materials and writes its entries into the result dictionary, which is
	/// shared across all batches.
	/// </summary>
	public delegate void PackMethod(List<Material> materials, Dictionary<Material, MatUVPair> result, List<ShaderSetting> shaderSettings);

	public class MatDetails
	{
		public Texture2D MainTex;

		public Material Mat;

		/// <summary>
		/// Longer and shorter side of the main texture in pixels. The two are equal for a square
		/// texture.
		/// </summary>
		public int largerDimension;

		public int smallerDimension;

		public bool isSquare
		{
			get
			{
				return largerDimension == smallerDimension;
			}
		}
	}

	public struct MatUVPair
	{
		public Material Mat;

		public Rect UVs;
	}

	/// <summary>
	/// Each material's mainTexture must be a non-null Texture2D. Otherwise the cast or the
	/// height/width reads throw. An empty list returns without calling the packer.
	/// </summary>
	public static void BundleAndPackMaterials(List<Material> materials, Dictionary<Material, MatUVPair> result, int MaxAtlasSize, bool ForceSingleAtlas, List<ShaderSetting> shaderSettings, PackMethod packer)
	{
		if (materials.Count <= 0)
		{
			return;
		}
		if (ForceSingleAtlas)
		{
			packer(materials, result, shaderSettings);
			return;
		}
		List<MatDetails> details = new List<MatDetails>(materials.Count);
		for (int i = 0; i < materials.Count; i++)
		{
			MatDetails matDetails = new MatDetails();
			matDetails.Mat = materials[i];
			matDetails.MainTex = (Texture2D)materials[i].mainTexture;
			matDetails.largerDimension = ((matDetails.MainTex.height > matDetails.MainTex.width) ? matDetails.MainTex.height : matDetails.MainTex.width);
			matDetails.smallerDimension = ((matDetails.MainTex.height < matDetails.MainTex.width) ? matDetails.MainTex.height : matDetails.MainTex.width);
			details.Add(matDetails);
		}
		// Square textures sort before non-square ones, then by larger side in descending order.
		// For example, 256x256, 1024x256 and 512x512 sort as 512x512, 256x256, 1024x256.
		details.Sort((MatDetails x, MatDetails y) => (x.isSquare != y.isSquare) ? (x.isSquare ? (-1) : 1) : (y.largerDimension - x.largerDimension));
		int atlasArea = MaxAtlasSize * MaxAtlasSize;
		List<List<Material>> atlases = new List<List<Material>>();
		while (details.Count > 0)
		{
			List<Material> atlasMaterials = new List<Material>();
			atlases.Add(atlasMaterials);
			// Because squares sort first, a batch whose first texture is square switches to area
			// accounting at once. A batch that starts with a non-square texture stacks textures
			// along their shorter side and consumes remainingLength, until a square appears.
			bool onlyNonSquare = true;
			int remainingArea = atlasArea;
			int remainingLength = MaxAtlasSize;
			foreach (MatDetails detail in details)
			{
				bool sharesTexture = false;
				// A material whose texture is already in this batch joins it at no cost, since it
				// reuses the same atlas region.
				foreach (Material packedMat in atlasMaterials)
				{
					if (packedMat.mainTexture == detail.MainTex)
					{
						sharesTexture = true;
						atlasMaterials.Add(detail.Mat);
						break;
					}
				}
				if (sharesTexture)
				{
					continue;
				}
				if (detail.isSquare)
				{
					onlyNonSquare = false;
				}
				if (onlyNonSquare)
				{
					int smallerDimension = detail.smallerDimension;
					if (smallerDimension <= remainingLength)
					{
						atlasMaterials.Add(detail.Mat);
						remainingLength -= smallerDimension;
					}
				}
				else
				{
					int largerDimension = detail.largerDimension;
					// Each texture is charged as a square of its larger side. With MaxAtlasSize
					// 2048 (area 4,194,304), four 1024x1024 textures at 1,048,576 each fill one
					// batch exactly.
					if (largerDimension * largerDimension <= remainingArea)
					{
						atlasMaterials.Add(detail.Mat);
						remainingArea -= largerDimension * largerDimension;
					}
				}
			}
			// Only placed materials leave the list. Materials that did not fit stay for the next
			// batch pass.
			foreach (Material mat in atlasMaterials)
			{
				details.RemoveAll((MatDetails md) => md.Mat == mat);
			}
		}
		// The packer is called only after every batch has been formed, once per batch, in creation
		// order.
		foreach (List<Material> atlas in atlases)
		{
			packer(atlas, result, shaderSettings);
		}
	}

	/// <summary>
	/// Uniqueness follows Hashtable key equality (Equals and GetHashCode). A null element makes
	/// Hashtable.Contains throw. The result has the input's element type and keeps first-seen
	/// order.
	/// </summary>
	public static Array DeleteDuplicates(Array arr)
	{
		if (arr.Rank != 1)
		{
			throw new ArgumentException("Multiple-dimension arrays are not supported");
		}
		Hashtable seenValues = new Hashtable(arr.Length * 2);
		ArrayList uniqueValues = new ArrayList();
		foreach (object item in arr)
		{
			if (!seenValues.Contains(item))
			{
				uniqueValues.Add(item);
				seenValues.Add(item, null);
			}
		}
		return uniqueValues.ToArray(arr.GetType().GetElementType());
	}

	public static bool ShouldSkipMaterial(Material mat, GameObject go, bool skipNoTexture, int MaxAtlasSize, List<IgnoredTexture> IgnoredTextures, List<IgnoredShader> IgnoredShaders, List<ShaderSetting> shaderSettings)
	{
		bool result = false;
		// A material without a _MainTex property is treated as having no main texture.
		Texture texture = (mat.HasProperty("_MainTex") ? mat.mainTexture : null);
		if (skipNoTexture && texture == null)
		{
			result = true;
		}
		else if (ShouldSkipTexture(texture, IgnoredTextures))
		{
			result = true;
		}
		else if (mat.shader == null)
		{
			result = true;
		}
		else if (ShouldSkipShader(mat.shader, IgnoredShaders))
		{
			result = true;
		}
		else if (mat.mainTextureScale != Vector2.one || mat.mainTextureOffset != Vector2.zero)
		{
			Debug.LogWarning($"Skipping material {mat} of game object {go} because it has a texture, but the mainTextureScale is not 1 or mainTextureOffset is not 0.", go);
			result = true;
		}
		else if (mat.HasProperty("_Color") && mat.color != Color.white && texture != null)
		{
			Debug.LogWarning($"Skipping material {mat} of game object {go} because it has a texture, but the main colour is not the generated texture colour. Consider baking the colour into the texture or excluding this game object from texture packing with the ExcludeFromTexturePack script.", go);
			result = true;
		}
		else if (texture != null && (texture.height > MaxAtlasSize || texture.width > MaxAtlasSize))
		{
			Debug.LogWarning($"Skipping material {mat} of game object {go} because it has a texture, but the texture is greater than the max atlas size.", texture);
			result = true;
		}
		else
		{
			// A shader with no matching ShaderSetting needs no additional textures. If several
			// settings name the same shader, the first one wins.
			string[] additionalTextures = new string[0];
			foreach (ShaderSetting shaderSetting in shaderSettings)
			{
				if (shaderSetting.Shader == mat.shader)
				{
					additionalTextures = shaderSetting.AdditionalTextures;
					break;
				}
			}
			string[] textureNames = additionalTextures;
			foreach (string textureName in textureNames)
			{
				Texture2D additionalTexture = mat.GetTexture(textureName) as Texture2D;
				if (additionalTexture == null)
				{
					Debug.LogWarning($"Skipping material {mat} of game object {go} because texture {textureName} is null or not a Texture2D.", mat);
					result = true;
					break;
				}
				// Each additional texture must match the main texture's width and height exactly.
				// The first mismatch logs a warning and stops the loop.
				if (additionalTexture.width != texture.width || additionalTexture.height != texture.height)
				{
					Debug.LogWarning($"Skipping material {mat} of game object {go} because texture {textureName} does not match the dimensions of the main texture", mat);
					result = true;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns true for null, for any non-Texture2D texture, and for a texture listed in
	/// IgnoredTextures (compared by reference).
	/// </summary>
	protected static bool ShouldSkipTexture(Texture tex, List<IgnoredTexture> IgnoredTextures)
	{
		Texture2D value = tex as Texture2D;
		if (value == null)
		{
			return true;
		}
		foreach (IgnoredTexture IgnoredTexture in IgnoredTextures)
		{
			if (value == IgnoredTexture.Texture)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true only when the shader is listed in IgnoredShaders. An empty list never skips.
	/// </summary>
	protected static bool ShouldSkipShader(Shader shader, List<IgnoredShader> IgnoredShaders)
	{
		foreach (IgnoredShader IgnoredShader in IgnoredShaders)
		{
			if (shader == IgnoredShader.Shader)
			{
				return true;
			}
		}
		return false;
	}
}
