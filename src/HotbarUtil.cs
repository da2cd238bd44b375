// The number keys that select the ten hotbar slots, 1 to 9 then 0.
using System.Collections.Generic;
using UnityEngine;

public static class HotbarUtil
{
    public static readonly IEnumerable<KeyCode> hotbarKeys = new KeyCode[]
    {
        KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5,
        KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9, KeyCode.Alpha0
    };
}
