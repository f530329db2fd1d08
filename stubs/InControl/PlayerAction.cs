// Stand-in for InControl's PlayerAction: an action whose value a frame is the strongest of its bindings.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
    public class PlayerAction : OneAxisInputControl
    {
        private readonly List<BindingSource> defaultBindings = new List<BindingSource>();
        private readonly List<BindingSource> bindings = new List<BindingSource>();

        public PlayerAction(string name, PlayerActionSet owner)
        {
            Name = name;
            Owner = owner;
            Bindings = new ReadOnlyCollection<BindingSource>(bindings);
            owner.AddPlayerAction(this);
        }

        public string Name { get; private set; }
        public PlayerActionSet Owner { get; private set; }
        public ReadOnlyCollection<BindingSource> Bindings { get; private set; }
        /// <summary>The kind of binding that moved the action last.</summary>
        public BindingSourceType LastInputType { get; private set; }
        public ulong LastInputTypeChangedTick { get; private set; }
        public InputDevice Device { get { return Owner.ActiveDevice; } }

        #region bindings
        public void AddDefaultBinding(params Key[] keys)
        {
            AddDefaultBinding(new KeyBindingSource(keys));
        }

        public void AddDefaultBinding(KeyCombo keyCombo)
        {
            AddDefaultBinding(new KeyBindingSource(keyCombo));
        }

        public void AddDefaultBinding(Mouse control)
        {
            AddDefaultBinding(new MouseBindingSource(control));
        }

        public void AddDefaultBinding(InputControlType control)
        {
            AddDefaultBinding(new DeviceBindingSource(control));
        }

        public void AddDefaultBinding(BindingSource binding)
        {
            if (binding == null || defaultBindings.Contains(binding))
            {
                return;
            }
            defaultBindings.Add(binding);
            AddBinding(binding);
        }

        /// <summary>Adds a binding unless the action has it already; returns whether it was added.</summary>
        public bool AddBinding(BindingSource binding)
        {
            if (binding == null || bindings.Contains(binding))
            {
                return false;
            }
            binding.BoundTo = this;
            bindings.Add(binding);
            return true;
        }

        public bool HasBinding(BindingSource binding)
        {
            return bindings.Contains(binding);
        }

        public void RemoveBinding(BindingSource binding)
        {
            bindings.Remove(binding);
        }

        public void ClearBindings()
        {
            bindings.Clear();
        }

        /// <summary>Puts the default bindings back in place of the current ones.</summary>
        public void ResetBindings()
        {
            bindings.Clear();
            bindings.AddRange(defaultBindings);
        }
        #endregion

        internal void Update(ulong updateTick, InputDevice device)
        {
            float value = 0f;
            BindingSource strongest = null;
            if (device != null)
            {
                foreach (BindingSource binding in bindings)
                {
                    float v = binding.GetValue(device);
                    if (Mathf.Abs(v) > Mathf.Abs(value))
                    {
                        value = v;
                        strongest = binding;
                    }
                }
            }
            UpdateWithValue(value, updateTick);
            if (strongest != null && IsPressed && strongest.BindingSourceType != LastInputType)
            {
                LastInputType = strongest.BindingSourceType;
                LastInputTypeChangedTick = updateTick;
            }
            if (strongest != null && IsPressed)
            {
                Owner.LastInputType = LastInputType;
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
