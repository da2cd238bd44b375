/*
 * Per-scene state object that registers itself as the static current one in Awake. It passes its
 * scene type to the main logic, then runs the OnAwake hook for subclasses.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class GameState : MonoBehaviour
    {
        public enum Type
        {
            empty = -1,
            splashScreen,
            mainMenu,
            kingdom,
            cave,
            tutorial,
        }

        public static GameState current;
        public static bool IsGame
        {
            get
            {
                if (current == null)
                    return false;

                // Anything other than the two menu screens counts as in-game, including the
                // default empty type.
                return current.type != Type.mainMenu && current.type != Type.splashScreen;
            }
        }

        public SoundEffectPlayer soundPlayerEffects;
        public SoundEffectPlayer soundPlayerUI;
        public SoundBank soundBank;
        public GameDefines gameDefines;

        public SessionData sessionData;

        public Type type = Type.empty;

        public GameObject t1;

        void Awake()
        {
            current = this;
            BelowTheStoneMainLogic.SetCurrentGameStateClean(type);
            OnAwake();
        }

        void Update()
        {

        }

        private void OnDestroy()
        {
            // Clears only when still current, so a newer state that already took over is kept.
            if (current == this)
                current = null;
        }

        protected virtual void OnAwake()
        {
        }

        public void Debug_SpawnItem(string item, int stackSize, Vector3 position)
        {
        }
    }
}
