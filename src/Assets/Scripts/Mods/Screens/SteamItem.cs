using Steamworks;

namespace Assets.Scripts.Mods.Screens
{
	/// <summary>
	/// This class is used to represent child ("required") or parent ("requireds") items on Steam Workshop.
	/// It should be kept small, because there may be a lot of these.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{Title}")]
	public class SteamItem
	{
        public string Title;
        public PublishedFileId_t FileID;
    }
}
