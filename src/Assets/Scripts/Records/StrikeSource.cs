using System;
using Assets.Scripts.Missions;

namespace Assets.Scripts.Records
{
	/// <summary>
	/// One strike of a round: which module gave it, what the defuser was doing, and when.
	/// </summary>
	[Serializable]
	public class StrikeSource
	{
		public ComponentTypeEnum ComponentType;

		/// <summary>
		/// The module's name when its type alone does not tell it, as for mod modules, or the reason
		/// a mod gave for the strike.
		/// </summary>
		public string ComponentName;

		public InteractionTypeEnum InteractionType;

		/// <summary>
		/// Bomb timer seconds elapsed when the strike happened.
		/// </summary>
		public float Time;

		/// <summary>
		/// Loc term for the name of the module that gave the strike. A mod module's own name stands
		/// in for the term; null for a base type with no entry in the module term mapping.
		/// </summary>
		public string GetComponentNameTerm()
		{
			if ((ComponentType == ComponentTypeEnum.Mod || ComponentType == ComponentTypeEnum.NeedyMod) && !string.IsNullOrEmpty(ComponentName))
			{
				return ComponentName;
			}

			string term;
			if (MissionUtil.ModuleTermMapping.TryGetValue(ComponentType, out term))
			{
				return term;
			}

			return null;
		}
	}
}
