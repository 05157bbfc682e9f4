// Stand-in for InControl.PlayerTwoAxisAction (four actions read together as X and Y).
using UnityEngine;

namespace InControl
{
    public class PlayerTwoAxisAction
    {
        private readonly PlayerAction negativeX;
        private readonly PlayerAction positiveX;
        private readonly PlayerAction negativeY;
        private readonly PlayerAction positiveY;

        internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            this.negativeX = negativeX;
            this.positiveX = positiveX;
            this.negativeY = negativeY;
            this.positiveY = positiveY;
        }

        public float X { get; private set; }

        public float Y { get; private set; }

        public Vector2 Value
        {
            get { return new Vector2(X, Y); }
        }

        /// <summary>
        /// Plain differences of the paired actions, with none of InControl's dead zone handling.
        /// </summary>
        internal void Update()
        {
            X = positiveX.Value - negativeX.Value;
            Y = positiveY.Value - negativeY.Value;
        }
    }
}
