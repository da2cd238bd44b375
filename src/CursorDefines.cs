/*
 * Keeps one scene instance, set in Awake, through which the static SetCursor swaps the system
 * cursor for a configured software icon and hotspot by type. Start applies the normal cursor.
 */
using System;
using UnityEngine;

public class CursorDefines : MonoBehaviour {
    public enum CursorType {
        normal,
        grab,
        pickaxe_mine,
        send_to_bag,
        send_to_bank,
        send_to_hotbar,
        equip_armor,
    }
    [Serializable]
    public class CursorDefine {
        public CursorType type;
        public Texture2D icon;
        public Vector2 hotspot = Vector2.zero;
    }

    [SerializeField] CursorDefine[] cursors;
    
    static CursorDefines instance;

    CursorDefine current;

    void Awake() {
        instance = this;
    }

    void Start() {
        SetCursor(CursorType.normal);
    }

    CursorDefine GetCursorDefine(CursorType type) {
        CursorDefine result = null;
        // The first matching entry wins; a type with no entry returns null, and SetCursor then
        // leaves the cursor unchanged.
        foreach (CursorDefine cursorDefine in cursors) {
            if (cursorDefine.type == type) {
                result = cursorDefine;
                break;
            }
        }

        return result;
    }
    
    public static void SetCursor(CursorType type) {
        // A repeat request for the type already shown returns before Cursor.SetCursor is called
        // again.
        if (instance.current != null && instance.current.type == type) {
            return;
        }
        CursorDefine cd = instance.GetCursorDefine(type);
        if (null == cd) {
            return;
        }
        Cursor.SetCursor(cd.icon, cd.hotspot, CursorMode.ForceSoftware);
        instance.current = cd;
    }

    public static CursorType Current {
        get => instance.current.type;
    }
}
