/*
 * Base ScriptableObject for database entries, carrying the category, nameID and location strings
 * that SOCategoryDatabase indexes.
 */
using UnityEngine;

namespace BelowTheStone.NewDatabase
{
    /// <summary>
    /// Base class for anything database-related.
    /// </summary>
    public class DatabaseElement : ScriptableObject
    {
        [SerializeField][Delayed] private string category;
        [SerializeField][Delayed] private string nameID;
        [SerializeField][Delayed] private string location;

        public string Category => category;
        public string NameID => nameID;
        public string Location => location;

        /// <summary>
        /// Derived from nameID's string hash, so renaming an element changes its ID32.
        /// </summary>
        public int ID32 => nameID.GetHashCode();

        void Awake()
        {
            // Applies the editor defaults at load as well.
            OnValidate();
        }

        void OnValidate()
        {
            // An empty or null nameID falls back to the asset name; an empty category becomes
            // "N/A", but a null one is left as it is.
            if (nameID == "" || nameID == null) nameID = name;
            if (category == "") category = "N/A";
        }
    }
}
