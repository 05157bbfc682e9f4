/*
 * Serializable entry naming a texture that ShouldSkipTexture matches to skip materials, plus a
 * free-text note.
 */
using System;
using UnityEngine;

[Serializable]
public class IgnoredTexture
{
	public Texture2D Texture;

	public string Note;
}
