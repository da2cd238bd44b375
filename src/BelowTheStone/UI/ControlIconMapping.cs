// One control of an icon sheet: its control path, display name, sprite, and the icon's offset and scale.
using System;
using UnityEngine;

namespace BelowTheStone.UI
{
    [Serializable]
    public class ControlIconMapping
    {
        public string controlPath;
        public string displayName;
        public Sprite sprite;
        public Vector2 position;
        public Vector2 scale = Vector2.one;
    }
}
