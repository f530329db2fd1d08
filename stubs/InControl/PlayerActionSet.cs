// Stand-in for InControl's PlayerActionSet: named actions whose values InputManager updates once a frame.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
    public abstract class PlayerActionSet
    {
        private readonly List<PlayerAction> actions = new List<PlayerAction>();
        private readonly List<PlayerTwoAxisAction> twoAxisActions = new List<PlayerTwoAxisAction>();

        protected PlayerActionSet()
        {
            Enabled = true;
            Actions = new ReadOnlyCollection<PlayerAction>(actions);
            InputManager.AddPlayerActionSet(this);
        }

        public ReadOnlyCollection<PlayerAction> Actions { get; private set; }
        /// <summary>The device the actions read; null for InputManager.ActiveDevice.</summary>
        public InputDevice Device { get; set; }
        public InputDevice ActiveDevice { get { return Device ?? InputManager.ActiveDevice; } }
        /// <summary>A disabled set reads no input: its actions are at rest.</summary>
        public bool Enabled { get; set; }
        /// <summary>The kind of binding that moved an action of the set last.</summary>
        public BindingSourceType LastInputType { get; internal set; }
        public ulong UpdateTick { get; private set; }

        protected PlayerAction CreatePlayerAction(string name)
        {
            return new PlayerAction(name, this);
        }

        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
        {
            PlayerTwoAxisAction action = new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction);
            twoAxisActions.Add(action);
            return action;
        }

        internal void AddPlayerAction(PlayerAction action)
        {
            // Skips only the same instance: two actions with one name both join the set and
            // GetPlayerActionByName finds the first, whereas InControl throws when a name is
            // repeated in one set.
            if (!actions.Contains(action))
            {
                actions.Add(action);
            }
        }

        public PlayerAction GetPlayerActionByName(string name)
        {
            return actions.Find(a => a.Name == name);
        }

        /// <summary>Stops updating the set.</summary>
        public void Destroy()
        {
            InputManager.RemovePlayerActionSet(this);
        }

        internal void Update(ulong updateTick, float deltaTime)
        {
            UpdateTick = updateTick;
            InputDevice device = Enabled ? ActiveDevice : null;
            foreach (PlayerAction action in actions)
            {
                action.Update(updateTick, device);
            }
            foreach (PlayerTwoAxisAction action in twoAxisActions)
            {
                action.Update(updateTick);
            }
        }
    }
}
