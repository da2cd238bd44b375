// Base asset for an effect that can be applied to a creature: its display data, default duration, visual prefab and the logic it runs.
using System.Text;
using BelowTheStone.NewDatabase;
using UnityEngine;

namespace BelowTheStone.EntityEffects
{
    /// <summary>
    /// Concrete effects supply their per-application behaviour through CreateEffectLogic and their
    /// tooltip text through AppendStatsToString.
    /// </summary>
    public abstract class EffectType : DatabaseElement
    {
        [SerializeField] private string displayName;
        [SerializeField] private string description;
        [SerializeField] private Sprite effectIcon;
        [SerializeField] private Color effectIconColor = Color.white;
        [SerializeField] private float defaultDuration = 10;
        [SerializeField] private GameObject visualPrefab;

        public string DisplayName => displayName;
        public string Description => description;
        public Sprite EffectIcon => effectIcon;
        public Color EffectIconColor => effectIconColor;
        public float DefaultDuration => defaultDuration;
        public GameObject VisualPrefab => visualPrefab;

        /// <summary>
        /// Each call returns a new Logic object, so state kept in it belongs to that application
        /// rather than to this shared asset.
        /// </summary>
        public abstract Logic CreateEffectLogic();

        /// <summary>
        /// Adds this effect's stat lines to the caller's builder.
        /// </summary>
        public abstract void AppendStatsToString(StringBuilder sb);

        public abstract class Logic
        {
            /// <summary>
            /// The hooks are empty by default, so subclasses override only the events they need;
            /// each gets the applied effect and the handler of the affected object.
            /// </summary>
            public virtual void OnEffectAdded(AppliedEffect effect, EffectHandler affectedObject)
            {
            }

            public virtual void OnEffectRemoved(AppliedEffect effect, EffectHandler affectedObject)
            {
            }

            public virtual void OnUpdateEffect(AppliedEffect effect, EffectHandler affectedObject)
            {
            }
        }

        public abstract class Logic<T> : Logic where T : EffectType
        {
            /// <summary>
            /// A typed reference to the effect asset, so subclasses read its settings without
            /// casting.
            /// </summary>
            protected T effectType;

            protected Logic(T effectType)
            {
                this.effectType = effectType;
            }
        }
    }
}
