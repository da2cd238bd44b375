/*
 * Reports whether a type is DatabaseElement itself or derives from it, using
 * Type.IsAssignableFrom.
 */
using System;
using UnityEngine;

namespace BelowTheStone.NewDatabase
{
    public class SODatabase_Util
    {
        static Type dbElement = typeof(DatabaseElement);

        public static bool IsValidDatabaseType(Type theType)
        {
            return dbElement.IsAssignableFrom(theType);
        }
    }
}
