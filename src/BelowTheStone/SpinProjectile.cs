/*
 * Spins the root transform clockwise four full turns per second, scaled by frame time.
 */
using UnityEngine;

namespace BelowTheStone
{
    public class SpinProjectile : MonoBehaviour
    {
        void Update()
        {
            Vector3 angles = transform.root.localEulerAngles;
            angles.z += -360 * 4 * Time.deltaTime;
            transform.root.localEulerAngles = angles;
        }
    }
}
