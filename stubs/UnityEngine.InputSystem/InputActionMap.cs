// Stand-in for the Input System's InputActionMap: a named set of actions of an asset, enabled and disabled together.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public sealed class InputActionMap
    {
        readonly InputAction[] m_Actions;
        internal readonly string m_Id;

        internal InputActionMap(InputActionAsset asset, JsonElement json)
        {
            this.asset = asset;
            name = InputActionAsset.Str(json, "name");
            m_Id = InputActionAsset.Str(json, "id");
            var actions = new List<InputAction>();
            if (json.TryGetProperty("actions", out JsonElement list))
                foreach (JsonElement a in list.EnumerateArray())
                    actions.Add(new InputAction(this, InputActionAsset.Str(a, "name"), InputActionAsset.Str(a, "id"), InputActionAsset.Str(a, "type"),
                        InputActionAsset.Str(a, "interactions"), InputActionAsset.Str(a, "processors"), InputActionAsset.Bool(a, "initialStateCheck")));
            m_Actions = actions.ToArray();
            var bindings = new Dictionary<InputAction, List<InputBinding>>();
            if (json.TryGetProperty("bindings", out list))
            {
                foreach (JsonElement b in list.EnumerateArray())
                {
                    string action = InputActionAsset.Str(b, "action");
                    // The map-name prefix before a slash is dropped and the rest is looked up
                    // among this map's actions; a binding whose action is not found is discarded,
                    // where the Input System keeps it in the map's bindings, attached to no
                    // action.
                    InputAction target = FindAction(action.Substring(action.IndexOf('/') + 1));
                    if (target == null)
                        continue;
                    if (!bindings.TryGetValue(target, out List<InputBinding> l))
                        bindings[target] = l = new List<InputBinding>();
                    l.Add(new InputBinding
                    {
                        name = InputActionAsset.Str(b, "name"), path = InputActionAsset.Str(b, "path"),
                        interactions = InputActionAsset.Str(b, "interactions"), processors = InputActionAsset.Str(b, "processors"),
                        groups = InputActionAsset.Str(b, "groups"), action = action,
                        isComposite = InputActionAsset.Bool(b, "isComposite"), isPartOfComposite = InputActionAsset.Bool(b, "isPartOfComposite"),
                    });
                }
            }
            foreach (KeyValuePair<InputAction, List<InputBinding>> kv in bindings)
                kv.Key.SetBindings(kv.Value.ToArray());
            InputRuntime.maps.Add(this);
        }

        public string name { get; }
        public InputActionAsset asset { get; }
        public ReadOnlyArray<InputAction> actions => new ReadOnlyArray<InputAction>(m_Actions);
        public bool enabled => Array.Exists(m_Actions, a => a.enabled);

        public void Enable()
        {
            foreach (InputAction a in m_Actions)
                a.Enable();
        }

        public void Disable()
        {
            foreach (InputAction a in m_Actions)
                a.Disable();
        }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            InputAction found = Array.Find(m_Actions, a => InputActionAsset.Matches(a.name, a.m_Id, actionNameOrId));
            if (found == null && throwIfNotFound)
                throw new ArgumentException("No action '" + actionNameOrId + "' in action map '" + name + "'", nameof(actionNameOrId));
            return found;
        }
    }
}
