using System;
using Assets.Scripts.Missions;

namespace Assets.Scripts.Settings
{
	/// <summary>
	/// Accessibility options saved with the player settings.
	/// </summary>
	[Serializable]
	public class AccessibilitySettings
	{
		/// <summary>
		/// Module types the player has vetoed, one per slot of the accessibility page; Empty marks a
		/// free slot. Three slots, all free, by default.
		/// </summary>
		public ComponentTypeEnum[] AccessibilityVeto = new ComponentTypeEnum[] { ComponentTypeEnum.Empty, ComponentTypeEnum.Empty, ComponentTypeEnum.Empty };

		public override string ToString()
		{
			return string.Format("AccessibilityVeto: [{0}]", (AccessibilityVeto == null) ? "None" : string.Join(", ", AccessibilityVeto));
		}
	}
}
