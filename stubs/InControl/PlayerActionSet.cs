// Stand-in for InControl.PlayerActionSet (a group of named actions read from one device, or the active one).
using System.Collections.Generic;

namespace InControl
{
    public abstract class PlayerActionSet
    {
        private readonly List<PlayerAction> actions = new List<PlayerAction>();
        private readonly List<PlayerTwoAxisAction> twoAxisActions = new List<PlayerTwoAxisAction>();

        protected PlayerActionSet()
        {
            InputManager.AddPlayerActionSet(this);
        }

        // The device the actions read; when null they follow InputManager.ActiveDevice.
        public InputDevice Device { get; set; }

        protected PlayerAction CreatePlayerAction(string name)
        {
            PlayerAction action = new PlayerAction(name);
            actions.Add(action);
            return action;
        }

        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
        {
            PlayerTwoAxisAction action = new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction);
            twoAxisActions.Add(action);
            return action;
        }

        public void Destroy()
        {
            InputManager.RemovePlayerActionSet(this);
        }

        public void ClearInputState()
        {
            foreach (PlayerAction action in actions)
            {
                action.ClearInputState();
            }
            foreach (PlayerTwoAxisAction action in twoAxisActions)
            {
                action.Update();
            }
        }

        internal void Update()
        {
            InputDevice device = Device ?? InputManager.ActiveDevice;
            foreach (PlayerAction action in actions)
            {
                action.Update(device);
            }
            foreach (PlayerTwoAxisAction action in twoAxisActions)
            {
                action.Update();
            }
        }
    }
}
