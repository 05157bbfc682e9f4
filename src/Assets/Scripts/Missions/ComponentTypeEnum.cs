namespace Assets.Scripts.Missions
{
	/// <summary>
	/// Kinds of bomb component. ModMission casts the mod kit's own list of types to this one by
	/// number, so both must keep this order.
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
