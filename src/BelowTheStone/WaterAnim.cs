// State of one water ripple animation that WaterManager plays.
using UnityEngine;

namespace BelowTheStone
{
    public struct WaterAnim
    {
        public Vector3 m_position;
        public float m_time;
        public float m_timeTotal;
        public int m_frame;
        public Quaternion m_rotation;
    }
}
