namespace Assets.Scripts.Records
{
	/// <summary>
	/// What the defuser was doing when a strike happened.
	/// </summary>
	public enum InteractionTypeEnum
	{
		CutWire,
		PushButton,
		Needy,
		Rhythm,
		Other
	}
}
