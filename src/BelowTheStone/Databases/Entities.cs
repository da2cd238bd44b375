/*
 * Looks up EntityType assets in the "Entity" category of the first SODatabase, resolved once by
 * the static constructor; a null result is logged by name and still returned, so callers must
 * handle null.
 */
using UnityEngine;
using BelowTheStone.NewDatabase;
namespace BelowTheStone.Databases
{
    public class Entities : Database<EntityType>
    {
        public static SODatabase db;
        static Entities()
        {
            db = SODatabase.FindFirstDatabase();
        }

        public static EntityType GetEntity(string nameID) {
            EntityType et = (EntityType)db.Get("Entity", nameID);
            if (et == null)
            {
                Debug.Log("Entity " + nameID + " does not exist");
            }
            return et;
        }
    }
}
