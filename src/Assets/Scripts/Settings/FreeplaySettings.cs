/*
 * Holds the options for a freeplay round. The static factory gives 3 modules and a Time of 300
 * with every flag off.
 */
using System;

namespace Assets.Scripts.Settings
{
	public class FreeplaySettings : ICloneable
	{
		public int ModuleCount;

		public float Time;

		public bool IsHardCore;

		public bool HasNeedy;

		public bool OnlyMods;

		public static FreeplaySettings CreateDefaultFreeplaySettings()
		{
			return new FreeplaySettings
			{
				ModuleCount = 3,
				Time = 300f,
				IsHardCore = false,
				HasNeedy = false,
				OnlyMods = false
			};
		}

		/// <summary>
		/// MemberwiseClone is enough here because every field is a value type, so the copy shares
		/// nothing with the original.
		/// </summary>
		public object Clone()
		{
			return base.MemberwiseClone();
		}

		public override string ToString()
		{
			return string.Format("Modules: {0} Time: {1} IsHardcore: {2} HasNeedy: {3} OnlyMods: {4}", new object[]
			{
				this.ModuleCount,
				this.Time,
				this.IsHardCore,
				this.HasNeedy,
				this.OnlyMods
			});
		}
	}
}
