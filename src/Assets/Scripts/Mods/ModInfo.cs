using System;
using Assets.Scripts.Mods.Screens;

namespace Assets.Scripts.Mods
{
	/// <summary>
	/// What the game knows about one mod: the contents of its modInfo.json (ID, title, version,
	/// author...), plus where it was found, filled in by the mod manager or built from a Workshop
	/// query. A key missing from the file leaves its member null, or zero for the file size.
	/// </summary>
	[Serializable]
	public class ModInfo
	{
		public string ID;

		public string Title;

		public string Description;

		public string Author;

		public string Version;

		/// <summary>
		/// Engine version the mod was built with; shaders are swapped when it does not match the game's.
		/// </summary>
		public string UnityVersion;

		public string MotionControlsSupport;

		/// <summary>
		/// Folder the mod was found in; null for a Workshop item that is not installed.
		/// </summary>
		public string FilePath;

		public int FilesizeInBytes;

		/// <summary>
		/// A local file path for local mods, a download URL for Workshop items.
		/// </summary>
		public string PreviewTextureURL;

		public ModSourceEnum ModSource;

		/// <summary>
		/// Workshop data; null for a local mod unless its modInfo.json names a Workshop item.
		/// </summary>
		public SteamWorkshopInfo SteamInfo;

		public enum ModSourceEnum
		{
			Local,
			SteamWorkshop,
			Invalid
		}
	}
}
