using BelowTheStone.NewDatabase;
using UnityEngine;

namespace BelowTheStone.Databases
{
    /// <summary>
    /// Reference to all entity effects in the game
    /// </summary>
    public class EntityEffectsDB : Database<EntityEffects.EffectType>
    {
        public static SODatabase db;
        public static SOCategoryList effectDB;
        static EntityEffectsDB()
        {
            db = SODatabase.FindFirstDatabase();
            effectDB = db.GetCategory("EntityEffect");
        }

        // Interface to access the ScriptableObjectDatabase
        public static EntityEffects.EffectType GetEffect(string nameID) => (EntityEffects.EffectType)effectDB[nameID];
    }
}
