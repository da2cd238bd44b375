/*
 * Stores one conversation as an ordered array of dialog entries, along with an item to drop when
 * it ends and a sound for advancing lines. The getters resolve each speaker name and portrait by
 * falling back between the per-entry values and the asset-level defaults. Every index-based getter
 * reads the entries array directly, so the index must be within range.
 */
using UnityEngine;

namespace BelowTheStone
{
    [CreateAssetMenu(fileName = "New Dialog Data", menuName = "Below The Stone/Dialog Data")]
    public class DialogData : ScriptableObject
    {
        [System.Serializable]
        public class DialogEntry
        {
            /// <summary>
            /// New entries start as "Avatar", so GetSpeakerName falls back to the default only when
            /// this field has been cleared in the inspector.
            /// </summary>
            public string speakerName = "Avatar";
            public string text;

            public Sprite portrait;

            public UnityEngine.Animation dialogAnimation;
        }

        [SerializeField] private string defaultSpeakerName;
        [SerializeField] private Sprite defaultPortrait;

        public DialogEntry[] entries;

        public ItemType dropItemAfterConversation;
        public Vector2 dropItemOffset;

        [TextArea(0, 4)] public string devDescription;
        public SoundEffectGroup progressDialogSound;

        public virtual string GetMessage(int index)
        {
            return entries[index].text;
        }

        /// <summary>
        /// With no asset-level name set, the first entry's name stands in, so at least one entry
        /// must exist in that case.
        /// </summary>
        public string GetDefaultSpeakerName()
        {
            if (string.IsNullOrEmpty(defaultSpeakerName))
                return entries[0].speakerName;

            return defaultSpeakerName;
        }

        public string GetSpeakerName(int index)
        {
            // The fallback runs the other way here: an empty entry name returns
            // defaultSpeakerName, which may itself be empty.
            if (string.IsNullOrEmpty(entries[index].speakerName))
            {
                return defaultSpeakerName;
            }
            
            return entries[index].speakerName;
        }

        public Sprite GetDefaultPortrait()
        {
            if (defaultPortrait == null)
                return entries[0].portrait;

            return defaultPortrait;
        }

        public Sprite GetPortrait(int index)
        {
            // A null result means neither the entry nor the asset has a portrait.
            if (entries[index].portrait == null)
                return defaultPortrait;

            return entries[index].portrait;
        }
        
        public UnityEngine.Animation GetAnimation(int index)
        {
            if (entries[index].dialogAnimation == null)
                return null;

            return entries[index].dialogAnimation;
        }
    }
}
