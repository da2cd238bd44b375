/*
 * Maps each tile variant number from TileRuler to the faces of that tile that border empty space.
 * The table is indexed by the rule value, so its 47 entries must follow the rule order, and fully
 * enclosed variants get an empty array.
 */
using UnityEngine;
using System;

namespace BelowTheStone.Tiles {
    public static class TileUtil {
        /// <summary>
        /// Ordering: Right, Upper, Left, Lower
        /// </summary>
        private static readonly Vector2[]
            right         = new Vector2[]{ Vector2.right },
            up            = new Vector2[]{ Vector2.up },
            left          = new Vector2[]{ Vector2.left },
            down          = new Vector2[]{ Vector2.down },

            rightUp       = new Vector2[]{ Vector2.right, Vector2.up },
            rightLeft     = new Vector2[]{ Vector2.right, Vector2.left },
            rightDown     = new Vector2[]{ Vector2.right, Vector2.down },
            upLeft        = new Vector2[]{ Vector2.up, Vector2.left },
            upDown        = new Vector2[]{ Vector2.up, Vector2.down },
            leftDown      = new Vector2[]{ Vector2.left, Vector2.down },

            rightUpLeft   = new Vector2[]{ Vector2.right, Vector2.up, Vector2.left },
            rightUpDown   = new Vector2[]{ Vector2.right, Vector2.up, Vector2.down },
            rightLeftDown = new Vector2[]{ Vector2.right, Vector2.left, Vector2.down },
            upLeftDown    = new Vector2[]{ Vector2.up, Vector2.left, Vector2.down },

            rightUpLeftDown = new Vector2[]{ Vector2.right, Vector2.up, Vector2.left, Vector2.down };

        /// <summary>
        /// Entry 9, the all-filled variant, is empty, and entry 31, the variant with no side
        /// neighbors, lists all four faces. Each entry keeps the right, up, left, down order.
        /// </summary>
        private static readonly Vector2[][] exposedFaces = new Vector2[][]{
            upLeft,        up,        rightUp,     left,          right,   upLeft,      rightUp, rightUpLeft, left, Array.Empty<Vector2>(),
            right,         left,      right,       leftDown,      rightDown,rightLeft,  leftDown,down,        rightDown, up,
            up,            left,      up,          rightLeftDown, Array.Empty<Vector2>(), Array.Empty<Vector2>(), Array.Empty<Vector2>(), down,         down,          down,
            right,         rightUpLeftDown, Array.Empty<Vector2>(), Array.Empty<Vector2>(), Array.Empty<Vector2>(), Array.Empty<Vector2>(), Array.Empty<Vector2>(), upLeftDown, upDown, rightUpDown,
            Array.Empty<Vector2>(), Array.Empty<Vector2>(), Array.Empty<Vector2>(), Array.Empty<Vector2>(), Array.Empty<Vector2>(), Array.Empty<Vector2>(), Array.Empty<Vector2>(),
        };

        /// <summary>
        /// Returns the shared array from the table, so changing its elements alters the result for
        /// every later caller. A number outside 0 to 46 throws IndexOutOfRangeException.
        /// </summary>
        public static Vector2[] GetExposedFaces(int tileIndex) {
            return exposedFaces[tileIndex];
        }
    }
}
