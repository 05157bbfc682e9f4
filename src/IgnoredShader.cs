/*
 * Serializable entry naming a shader that ShouldSkipShader matches to skip materials, plus a
 * free-text note.
 */
using System;
using UnityEngine;

[Serializable]
public class IgnoredShader
{
	public Shader Shader;

	public string Note;
}
