/*
 * Converts a vertical and a horizontal axis value into one of four directions, or None when
 * neither goes past 0.5. Vertical is tested first, so a diagonal such as vertical 0.7 and
 * horizontal 0.9 resolves to Up. A value of exactly 0.5 does not count.
 */
using UnityEngine;
using InControl;

namespace Assets.Scripts.Input
{
    public class InputUtil
    {
        protected static float DIRECTION_SELECTION_THRESHOLD = 0.5f;

        public static BombGame.Direction GetDirection(float selectionVertical, float selectionHorizontal)
        {
            if (selectionVertical > DIRECTION_SELECTION_THRESHOLD)
            {
                return BombGame.Direction.Up;
            }
            else if (selectionVertical < -DIRECTION_SELECTION_THRESHOLD)
            {
                return BombGame.Direction.Down;
            }
            else if (selectionHorizontal > DIRECTION_SELECTION_THRESHOLD)
            {
                return BombGame.Direction.Right;
            }
            else if (selectionHorizontal < -DIRECTION_SELECTION_THRESHOLD)
            {
                return BombGame.Direction.Left;
            }
            return BombGame.Direction.None;
        }
    }
}
