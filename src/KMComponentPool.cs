using System;
using System.Collections.Generic;
using Assets.Scripts.Missions;

/// <summary>
/// Mod kit: one pool of a mod mission's bomb: Count modules drawn from the listed game types, mod
/// module types, or a special set such as all solvable modules.
/// </summary>
[Serializable]
public class KMComponentPool
{
	public int Count = 1;

	public List<ComponentTypeEnum> ComponentTypes = new List<ComponentTypeEnum>();

	/// <summary>
	/// ModuleType IDs of mod modules.
	/// </summary>
	public List<string> ModTypes = new List<string>();

	public SpecialComponentTypeEnum SpecialComponentType;

	/// <summary>
	/// Whether a special set takes the game's modules, the mods' or both.
	/// </summary>
	public ComponentPool.ComponentSource AllowedSources = ComponentPool.ComponentSource.Base | ComponentPool.ComponentSource.Mods;

	/// <summary>
	/// The game's module types, numbered as the game's own list so that one casts to the other.
	/// </summary>
	public enum ComponentTypeEnum
	{
		Empty,
		Timer,
		Wires,
		BigButton,
		Keypad,
		Simon,
		WhosOnFirst,
		Memory,
		Morse,
		Venn,
		WireSequence,
		Maze,
		Password,
		NeedyVentGas,
		NeedyCapacitor,
		NeedyKnob,
		Mod,
		NeedyMod
	}
}
