using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone.NewDatabase
{
    public class SODatabase : ScriptableObject
    {
        [SerializeField] private List<DatabaseElement> masterList = new List<DatabaseElement>();
        private SOCategoryDatabase sortedDatabase = new SOCategoryDatabase();

        /// <summary>
        /// A list of Databases. Nice to have.
        /// </summary>
        public static IReadOnlyList<SODatabase> AllDatabases;

        /// <summary>
        /// The database
        /// </summary>
        public IList<DatabaseElement> MasterList => masterList;

        /// <summary>
        /// The database sorted by categories and their nameIDs
        /// </summary>
        public SOCategoryDatabase SortedDatabase => sortedDatabase;

        /// <summary>
        /// Is AllDatabases properly set?
        /// </summary>
        public static bool IsLoadedAndReady => AllDatabases != null && AllDatabases.Count > 0;

        public static SODatabase FindFirstDatabase()
        {
            SODatabase sodb = AllDatabases?[0];
            if (sodb == null)
            {
                sodb = Resources.FindObjectsOfTypeAll<SODatabase>()[0];
            }

            return sodb;
        }

        /// <summary>
        /// Re-create the sorted database
        /// </summary>
        public void Init()
        {
            sortedDatabase.Init(masterList);
        }

        /// <summary>
        /// Re-create the sorted database, based on given DatabaseElements, then create the sorted database
        /// </summary>
        /// <param name="initialList"></param>
        public void Init(DatabaseElement[] initialList)
        {
            masterList.Clear();
            masterList.AddRange(initialList);

            sortedDatabase.Init(masterList);
        }

        /// <summary>
        /// Get an SOData you stored within this database
        /// </summary>
        public DatabaseElement Get(string category, string nameID) => sortedDatabase.Get(category, nameID);

        /// <summary>
        /// Get a category of SOData you stored within this database
        /// </summary>
        public SOCategoryList GetCategory(string category) => sortedDatabase.GetCategory(category);

        void OnAwake()
        {

        }
    }
}
