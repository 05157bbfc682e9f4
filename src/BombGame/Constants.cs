/*
 * Holds shared constants: the interact input name, selection colour, fallback window resolution
 * and minimum aspect ratio, plus a helper that turns a Direction into an angle.
 */
using UnityEngine;

namespace BombGame
{
	public class Constants
	{
		public static readonly string INPUT_NAME_INTERACT = "Interact";

		public static readonly Color DEFAULT_SELECTION_COLOR = new Color(1f, 0.5f, 0.4f);

		public static readonly Resolution STANDALONE_FALLBACK_RESOLUTION = new Resolution
		{
			width = 1024,
			height = 768
		};

		public static readonly float MIN_ASPECT_RATIO = 1.25f;

		/// <summary>
		/// Up maps to 0, Right to 90, Down to 180 and Left to 270 degrees; any other Direction
		/// value returns 0.
		/// </summary>
		public static float EulerAngleFromRotation(Direction rotation)
		{
			float result = 0f;
			switch (rotation)
			{
			case Direction.Up:
				result = 0f;
				break;
			case Direction.Down:
				result = 180f;
				break;
			case Direction.Right:
				result = 90f;
				break;
			case Direction.Left:
				result = 270f;
				break;
			}
			return result;
		}
	}
}
