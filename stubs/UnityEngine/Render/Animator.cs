// Stand-in for Unity's Animator: tracks the current state and its normalized time (every state lasts one second on scaled time); nothing is animated.
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        const float StateLength = 1f;
        int state;
        int returnState;
        bool returning;
        float startedAt;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public static int StringToHash(string name) => (int)PngEncoder.Crc32(Encoding.UTF8.GetBytes(name));

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) =>
            Play(StringToHash(stateName), layer, normalizedTime);

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Settle();
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (stateNameHash == state)
                {
                    return;
                }
                normalizedTime = 0f;
            }
            state = stateNameHash;
            returning = false;
            startedAt = Time.time - normalizedTime * StateLength;
        }

        // A trigger enters the state of that name, which returns to the previous state when it ends.
        public void SetTrigger(string name)
        {
            Settle();
            if (!returning)
            {
                returnState = state;
            }
            state = StringToHash(name);
            returning = true;
            startedAt = Time.time;
        }

        /// <summary>
        /// Stores nothing here, unlike Unity, which sets the named bool parameter that the
        /// controller's transitions read.
        /// </summary>
        public void SetBool(string name, bool value)
        {
        }

        public void Rebind()
        {
            state = 0;
            returning = false;
            startedAt = Time.time;
        }

        public void Update(float deltaTime)
        {
            startedAt -= deltaTime;
            Settle();
        }

        public void StopPlayback()
        {
        }

        /// <summary>
        /// layerIndex is ignored; Unity reports the state of the given layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Settle();
            return new AnimatorStateInfo(state, (Time.time - startedAt) / StateLength);
        }

        void Settle()
        {
            if (returning && Time.time - startedAt >= StateLength)
            {
                state = returnState;
                startedAt += StateLength;
                returning = false;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int hash, float time)
        {
            // Both hashes get the same value here; in Unity fullPathHash hashes the
            // layer-qualified path and differs from shortNameHash.
            fullPathHash = shortNameHash = hash;
            normalizedTime = time;
        }

        public int fullPathHash { get; }
        public int shortNameHash { get; }
        public float normalizedTime { get; }
    }

    public class RuntimeAnimatorController : Object
    {
    }
}
