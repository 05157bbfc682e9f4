using System;

namespace Assets.Scripts.Components.VennWire
{
/// <summary>
/// A wire is one colour or two of them combined; only red and blue count for the rules.
/// </summary>
[Flags]
public enum VennWireColor
{
	None = 0,
	Red = 1,
	Blue = 2,
	White = 4
}
}
