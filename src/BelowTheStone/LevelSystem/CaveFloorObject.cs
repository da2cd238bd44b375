/*
 * An EntityObject subtype that adds only an empty Awake method.
 */
using BelowTheStone.EntityEffects;
using UnityEngine;

namespace BelowTheStone.LevelSystem {
    public class CaveFloorObject : EntityObject {
        void Awake() {

        }
    }
}
