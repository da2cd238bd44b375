/*
 * Caches this object's 2D collider in Awake and lets callers read or switch its enabled state,
 * also in the editor.
 */
using UnityEngine;

[ExecuteAlways]
public class BlockObjectCollider : MonoBehaviour {
    
    Collider2D coll;
    public bool ColliderEnabled => coll.enabled;

    void Awake() {
        coll = GetComponent<Collider2D>();
    }
    
    public void EnableCollider(bool enable) {
        coll.enabled = enable;
    }

}
