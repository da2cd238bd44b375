// Stand-in for the Input System's InputAction: reads its bindings from the device state each frame, keeps its phase and raises its callbacks.
using System;
using UnityEngine.InputSystem.Interactions;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public sealed class InputAction
    {
        internal enum Phase { Waiting, Started, Performed, Canceled }

        public struct CallbackContext
        {
            internal Phase m_Phase;

            public InputAction action { get; internal set; }
            public IInputInteraction interaction { get; internal set; }
            public bool started => m_Phase == Phase.Started;
            public bool performed => m_Phase == Phase.Performed;
            public bool canceled => m_Phase == Phase.Canceled;

            public TValue ReadValue<TValue>() where TValue : struct => action.ReadValue<TValue>();
        }

        readonly string m_Type;
        readonly bool m_InitialStateCheck;
        internal readonly string m_Id;
        internal readonly string m_Interactions;
        readonly string m_Processors;
        internal InputBinding[] m_Bindings = Array.Empty<InputBinding>();
        IInputInteraction[][] m_BindingInteractions = Array.Empty<IInputInteraction[]>();
        IInputInteraction[] m_Active = Array.Empty<IInputInteraction>();
        bool m_Enabled, m_Pressed;
        Phase m_Phase;
        IInputInteraction m_Driver;
        Vector2 m_Value;
        float m_PressTime;
        int m_PerformedFrame = -1, m_PressedFrame = -1;

        internal InputAction(InputActionMap map, string name, string id, string type, string interactions, string processors, bool initialStateCheck)
        {
            actionMap = map;
            this.name = name;
            m_Id = id;
            m_Type = type;
            m_Interactions = interactions;
            m_Processors = processors;
            m_InitialStateCheck = initialStateCheck;
        }

        public string name { get; }
        public InputActionMap actionMap { get; }
        public bool enabled => m_Enabled;
        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(m_Bindings);
        public bool triggered => WasPerformedThisFrame();

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        internal void SetBindings(InputBinding[] bindings)
        {
            m_Bindings = bindings;
            m_BindingInteractions = new IInputInteraction[bindings.Length][];
            for (int i = 0; i < bindings.Length; i++)
                m_BindingInteractions[i] = InputRuntime.Interactions(bindings[i].interactions + "," + m_Interactions);
            m_Active = InputRuntime.Interactions(m_Interactions);
        }

        public void Enable()
        {
            if (m_Enabled)
                return;
            m_Enabled = true;
            ResetState();
            // A button already held when enabled waits for its release, as without an initial state check.
            if (m_Type == "Button" && !m_InitialStateCheck)
            {
                m_Value = Resolve(out _);
                m_Pressed = m_Value.magnitude >= InputRuntime.PressPoint;
            }
        }

        public void Disable()
        {
            if (!m_Enabled)
                return;
            if (m_Phase != Phase.Waiting)
                Fire(Phase.Canceled);
            m_Enabled = false;
            ResetState();
        }

        public bool IsPressed() => m_Enabled && m_Pressed;
        public bool WasPressedThisFrame() => m_Enabled && m_PressedFrame == InputRuntime.frame;
        public bool WasPerformedThisFrame() => m_Enabled && m_PerformedFrame == InputRuntime.frame;

        public TValue ReadValue<TValue>() where TValue : struct
        {
            Vector2 v = m_Enabled ? m_Value : Vector2.zero;
            if (typeof(TValue) == typeof(Vector2))
                return (TValue)(object)v;
            if (typeof(TValue) == typeof(float))
                return (TValue)(object)v.x;
            // This stub converts its Vector2 to Vector2, float (the x part) or bool (magnitude at
            // or above 0.5) whatever the action type is, while the Input System throws
            // InvalidOperationException when TValue does not match the value type of the bound
            // control.
            if (typeof(TValue) == typeof(bool))
                return (TValue)(object)(v.magnitude >= InputRuntime.PressPoint);
            throw new InvalidOperationException("Cannot read value of type " + typeof(TValue).Name + " from action '" + name + "'");
        }

        internal void ResetState()
        {
            m_Phase = Phase.Waiting;
            m_Driver = null;
            m_Pressed = false;
            m_Value = Vector2.zero;
            m_PerformedFrame = m_PressedFrame = -1;
        }

        internal void Update(float now)
        {
            Vector2 v = Resolve(out IInputInteraction[] interactions);
            // A control counts as pressed, and as released, at the same 0.5 magnitude here; the
            // Input System releases a button only once it falls below its release threshold, by
            // default 75% of the press point.
            bool was = m_Pressed, pressed = v.magnitude >= InputRuntime.PressPoint, changed = v != m_Value;
            m_Pressed = pressed;
            m_Value = v;
            if (pressed && !was)
                m_PressedFrame = InputRuntime.frame;
            if (m_Type == "Button" || interactions.Length > 0)
                UpdateButton(now, was, pressed, interactions);
            else if (!changed)
                return;
            else if (m_Type == "PassThrough")
                Fire(Phase.Performed);
            else if (v != Vector2.zero)
            {
                if (m_Phase == Phase.Waiting)
                    Fire(Phase.Started);
                Fire(Phase.Performed);
            }
            else if (m_Phase != Phase.Waiting)
                Fire(Phase.Canceled);
        }

        // Press: started and performed (ReleaseOnly: performed at release); hold: started at press, performed after the
        // hold time, canceled at release; a hold released early lets a following press interaction perform instead.
        void UpdateButton(float now, bool was, bool pressed, IInputInteraction[] interactions)
        {
            if (pressed && !was)
            {
                m_Driver = interactions.Length > 0 ? interactions[0] : null;
                m_PressTime = now;
                Fire(Phase.Started);
                if (!(m_Driver is HoldInteraction) && (m_Driver as PressInteraction)?.behavior != 1)
                    Fire(Phase.Performed);
            }
            else if (pressed && m_Phase == Phase.Started && m_Driver is HoldInteraction hold && now - m_PressTime >= hold.duration)
                Fire(Phase.Performed);
            else if (!pressed && was && m_Phase != Phase.Waiting)
            {
                if (m_Driver is HoldInteraction && m_Phase == Phase.Started)
                {
                    Fire(Phase.Canceled);
                    m_Driver = Array.Find(interactions, i => i is PressInteraction);
                    if (m_Driver != null)
                    {
                        Fire(Phase.Started);
                        Fire(Phase.Performed);
                        m_Phase = Phase.Waiting;
                    }
                }
                else if ((m_Driver as PressInteraction)?.behavior > 0)
                {
                    Fire(Phase.Performed);
                    m_Phase = Phase.Waiting;
                }
                else
                    Fire(Phase.Canceled);
            }
        }

        // The value of the most actuated binding (composites included), and that binding's interactions (the last ones when none is actuated).
        Vector2 Resolve(out IInputInteraction[] interactions)
        {
            Vector2 best = Vector2.zero;
            interactions = m_Active;
            for (int i = 0; i < m_Bindings.Length; i++)
            {
                if (m_Bindings[i].isPartOfComposite)
                    continue;
                Vector2 v = m_Bindings[i].isComposite ? Composite(i) : InputRuntime.Read(InputRuntime.Normalize(m_Bindings[i].path ?? ""));
                v = InputRuntime.Process(v, m_Bindings[i].processors);
                if (v.magnitude > best.magnitude)
                {
                    best = v;
                    interactions = m_Active = m_BindingInteractions[i];
                }
            }
            return InputRuntime.Process(best, m_Processors);
        }

        // 2DVector/Dpad (up/down/left/right; mode 0 digital normalized, 1 digital, 2 analog), 1DAxis (negative/positive),
        // and button-with-modifiers composites (every "modifier..." part held gates the "binding"/"button" part).
        Vector2 Composite(int index)
        {
            string spec = m_Bindings[index].path ?? "";
            var parts = new System.Collections.Generic.Dictionary<string, float>();
            for (int j = index + 1; j < m_Bindings.Length && m_Bindings[j].isPartOfComposite; j++)
            {
                InputBinding b = m_Bindings[j];
                string part = (b.name ?? "").ToLowerInvariant();
                float x = InputRuntime.Process(InputRuntime.Read(InputRuntime.Normalize(b.path ?? "")), b.processors).magnitude;
                parts[part] = Math.Max(x, parts.TryGetValue(part, out float f) ? f : 0f);
            }
            float P(string part) => parts.TryGetValue(part, out float f) ? f : 0f;
            switch (InputRuntime.Name(spec))
            {
                case "2dvector":
                case "dpad":
                    float mode = InputRuntime.Param(spec, "mode", 0f);
                    float D(string part) => mode == 2f ? P(part) : P(part) >= InputRuntime.PressPoint ? 1f : 0f;
                    Vector2 v = new Vector2(D("right") - D("left"), D("up") - D("down"));
                    return mode == 0f ? v.normalized : v;
                case "1daxis":
                case "axis":
                    // This composite ignores the whichSideWins, minValue and maxValue parameters,
                    // which the Input System's 1DAxis composite applies.
                    return new Vector2(P("positive") - P("negative"), 0f);
            }
            foreach (var kv in parts)
                if (kv.Key.StartsWith("modifier") && kv.Value < InputRuntime.PressPoint)
                    return Vector2.zero;
            return new Vector2(Math.Max(P("binding"), P("button")), 0f);
        }

        void Fire(Phase phase)
        {
            m_Phase = phase == Phase.Canceled ? Phase.Waiting : phase;
            if (phase == Phase.Performed)
                m_PerformedFrame = InputRuntime.frame;
            Action<CallbackContext> handlers = phase == Phase.Started ? started : phase == Phase.Performed ? performed : canceled;
            if (handlers == null)
                return;
            try
            {
                handlers(new CallbackContext { m_Phase = phase, action = this, interaction = m_Driver });
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }
}
