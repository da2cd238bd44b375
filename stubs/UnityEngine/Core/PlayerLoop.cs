// Stand-in for Unity's UnityEngine.LowLevel.PlayerLoop: the frame's phases, whose subsystem delegates the frame calls.
using System;

namespace UnityEngine.LowLevel
{
    public static class PlayerLoop
    {
        // Unity's top-level phases in order: Initialization, EarlyUpdate, FixedUpdate, PreUpdate, Update, PreLateUpdate, PostLateUpdate.
        private static PlayerLoopSystem current = new PlayerLoopSystem
        {
            subSystemList = new[]
            {
                Phase(), Phase(), Phase(), Phase(), Phase(), Phase(), Phase()
            }
        };

        /// <summary>
        /// Every phase starts with no subsystems and a null type, whereas Unity's default loop
        /// gives each phase its type and its engine subsystems, so a search for one of those
        /// subsystems by type finds nothing here.
        /// </summary>
        private static PlayerLoopSystem Phase() => new PlayerLoopSystem { subSystemList = new PlayerLoopSystem[0] };

        public static PlayerLoopSystem GetCurrentPlayerLoop() => Copy(current);

        public static void SetPlayerLoop(PlayerLoopSystem loop) => current = Copy(loop);

        private static PlayerLoopSystem Copy(PlayerLoopSystem s)
        {
            if (s.subSystemList != null)
            {
                var list = new PlayerLoopSystem[s.subSystemList.Length];
                for (int i = 0; i < list.Length; i++)
                {
                    list[i] = Copy(s.subSystemList[i]);
                }
                s.subSystemList = list;
            }
            return s;
        }

        // Calls the delegates of top-level phase `index` and of all its subsystems.
        internal static void RunPhase(int index)
        {
            if (current.subSystemList != null && index < current.subSystemList.Length)
            {
                Run(current.subSystemList[index]);
            }
        }

        private static void Run(PlayerLoopSystem s)
        {
            try
            {
                s.updateDelegate?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (s.subSystemList != null)
            {
                foreach (PlayerLoopSystem sub in s.subSystemList)
                {
                    Run(sub);
                }
            }
        }
    }
}
