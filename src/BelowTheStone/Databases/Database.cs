/*
 * Generic base for the typed database facades: per element type it keeps two sorted indexes of
 * Info records, one keyed by nameID and one by 32-bit ID, and turns failed lookups into
 * ArgumentExceptions. Because the fields are static on a generic class, each closed type such as
 * Database<BlockType> gets its own pair of lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone.Databases
{
    /// <summary>
    /// Generic Database for ScriptableObjects
    /// </summary>
    public abstract class Database<T> where T : ScriptableObject
    {
        /// <summary>
        /// Immutable record pairing an element's numeric ID, string ID and asset.
        /// </summary>
        public class Info
        {
            public readonly int ID32;
            public readonly string NameID;
            public readonly T type;

            public Info(int ID32, string NameID, T info)
            {
                this.ID32 = ID32;
                this.NameID = NameID;
                this.type = info;
            }
        }

        /// <summary>
        /// Both indexes must be kept in step by whoever fills them; IterateDatabase reads only
        /// intData.
        /// </summary>
        protected static SortedList<string, Info> nameIDData = new SortedList<string, Info>();
        protected static SortedList<int, Info> intData = new SortedList<int, Info>();

        /// <summary>
        /// Sentinel with a null asset returned for ID 0, so 0 means no item rather than a lookup.
        /// </summary>
        public static readonly Info NULL_ITEM = new Info(0, "Null Item", null);

        static Database()
        {
        }

        /// <summary>
        /// Yields entries in ascending ID32 order, since SortedList enumerates by key.
        /// </summary>
        public static IEnumerable<Info> IterateDatabase()
        {
            foreach (var o in intData)
            {
                yield return o.Value;
            }
        }

        protected static Info FindWithIntID(int ID32)
        {
            // ID 0 short-circuits to NULL_ITEM and never reaches intData.
            if (ID32 == 0)
            {
                return NULL_ITEM;
            }

            try
            {
                return intData[ID32];
            }
            catch (Exception)
            {
                // A failed lookup, typically a missing key, becomes an ArgumentException naming T
                // and the ID, for example "ItemType ID32 = 42".
                throw new ArgumentException($"Could not find item in database: {typeof(T).Name} ID32 = {ID32}");
            }
        }

        protected static Info FindWithStringID(string nameID)
        {
            try
            {
                return nameIDData[nameID];
            }
            catch (Exception)
            {
                // Unlike the numeric lookup, this message does not name the element type.
                throw new ArgumentException("Could not find item in database: NameID = " + nameID);
            }
        }
    }
}
