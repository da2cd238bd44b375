/*
 * Holds the EntityData passed to SetEntity in a field serialized by reference.
 */
using UnityEngine;
namespace BelowTheStone.LevelSystem
{
    public class EntityChunkUpdater : MonoBehaviour
    {
        [SerializeReference]
        EntityData entity;

        bool nearUnloadedChunks;

        Rigidbody2D rb;

        public void SetEntity(EntityData entity)
        {
            this.entity = entity;
        }
    }

}
