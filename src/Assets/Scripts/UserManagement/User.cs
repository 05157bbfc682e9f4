using UnityEngine;

namespace Assets.Scripts.UserManagement
{
	/// <summary>
	/// A user of the game, as the menus show it.
	/// </summary>
	public class User
	{
		public User(string name, Texture2D profilePic = null)
		{
			Name = name;
			ProfilePic = profilePic;
		}

		/// <summary>
		/// The name shown for the user.
		/// </summary>
		public string Name { get; protected set; }

		/// <summary>
		/// The user's picture; null when the platform has none.
		/// </summary>
		public Texture2D ProfilePic { get; protected set; }
	}
}
