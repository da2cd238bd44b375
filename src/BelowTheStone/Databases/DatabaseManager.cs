/*
 * Both Awake and the Init hook, which Unity runs at subsystem registration before the first scene
 * loads, check the static DatabasesInitalized flag and return early once it is set.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using BelowTheStone.NewDatabase;

namespace BelowTheStone.Databases
{
    public class DatabaseManager : MonoBehaviour
    {
        static bool DatabasesInitalized;

        void Awake()
        {
            if (DatabasesInitalized) return;
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        static void Init()
        {
            if (DatabasesInitalized) return;
        }
    }
}
