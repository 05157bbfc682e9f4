using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mod kit: a mod's own table of contents in the bomb binder, listing its missions by their IDs
/// within the mod.
/// </summary>
public class KMMissionTableOfContents : ScriptableObject
{
	public string Title;

	public List<Section> Sections = new List<Section>();

	[Serializable]
	public class Section
	{
		public string Title;

		public List<string> MissionIDs = new List<string>();
	}
}
