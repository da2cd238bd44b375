/*
 * Holds the game's sound effect groups in one asset, reached through GetBank.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BelowTheStone
{
    public class SoundBank : ScriptableObject
    {
        public SoundEffectGroup buttonClick;
        public SoundEffectGroup buttonHover;
        public SoundEffectGroup buttonClickNext;
        public SoundEffectGroup buttonClickBack;
        public SoundEffectGroup windowOpen;
        public SoundEffectGroup windowClose;
        public SoundEffectGroup itemSlotGrab;
        public SoundEffectGroup itemSlotDrop;
        public SoundEffectGroup itemSlotDropError;
        public SoundEffectGroup uiAssign;
        public SoundEffectGroup uiUnassign;
        public SoundEffectGroup dialogTyping;
        public SoundEffectGroup hotbarSlotChange;
        public SoundEffectGroup hotbarSlotChangeEmpty;
        public SoundEffectGroup spendGold;
        public SoundEffectGroup wallBreak;
        public SoundEffectGroup pageFlip;
        public SoundEffectGroup paperRustle;

        static SoundBank instance;

        /// <summary>
        /// The first call loads the asset under the Addressables key "Sound Bank", blocking until
        /// it completes, and caches it. If the load gives null, the bank on GameState.current is
        /// returned without being cached, so the next call tries the load again.
        /// </summary>
        public static SoundBank GetBank()
        {
            if (instance == null)
                instance =
                    Addressables
                        .LoadAssetAsync<SoundBank>("Sound Bank")
                        .WaitForCompletion();

            if (instance == null) return GameState.current.soundBank;
            return instance;
        }
    }
}
