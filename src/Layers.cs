/// <summary>
/// The engine layers the code sets and tests by name.
/// </summary>
public static class Layers
{
	/// <summary>
	/// Layers queried for colliders. Selectable areas, holdables among them, are on 11.
	/// </summary>
	public enum ColliderLayers
	{
		FloatingHoldable = 11
	}

	public static class Rig
	{
		/// <summary>
		/// Crosshair is the layer the selection ray casts against (mask 1 &lt;&lt; 11).
		/// </summary>
		public enum Layer
		{
			Crosshair = 11,
			HeldBomb = 12
		}
	}
}
