using UnityEngine;

namespace BelowTheStone.NewDatabase
{
    /// <summary>
	/// Used as a wrapper to store string references to items in Databases
	/// </summary>
	/// <typeparam name="DBE"></typeparam>
    // DBE = database element
    // this function "stores" string references 
    // because in a Unity Editor, you cannot drag and drop an item inside another item. So this is a fix used for that.
    [System.Serializable]
    public struct ElementReference<DBE> : ISerializationCallbackReceiver
    where DBE : DatabaseElement
    {
        [SerializeField] private DBE data;
        [SerializeField] private string nameReference;
        public DBE GetData() => data;

        // Debugging tool
        private void OnValidate()
        {
            Debug.Log("asd");
        }

        public void OnAfterDeserialize()
        {
            if (data == null && IsValidString(nameReference))
            {
                SODatabase db = SODatabase.FindFirstDatabase();
                if (db)
                {
                    data = (DBE)TryGetDBItem(db, nameReference);
                }
            }
        }

        public void OnBeforeSerialize()
        {
            if (data != null)
            {
                nameReference = data.Category + "/" + data.NameID;
            }
            else if (IsValidString(nameReference))
            {
                SODatabase db = SODatabase.FindFirstDatabase();
                if (db)
                {
                    data = (DBE)TryGetDBItem(db, nameReference);
                }
            }

        }

        private bool IsValidString(string str)
        {
            return nameReference != null && nameReference != "" && nameReference != "null";
        }

        private DatabaseElement TryGetDBItem(SODatabase db, string fullPathReference)
        {
            string[] s = fullPathReference.Split('/');

            return db.Get(s[0], s[1]);
        }

        public static implicit operator DBE(ElementReference<DBE> e) =>  e.data;

	}

    /// <summary>
	/// A property attribute used to define the type of DatabaseElement that you can reference in a field
	/// </summary>
	public class ElementPickerAttribute : PropertyAttribute
    {
        public readonly string category;
        public ElementPickerAttribute(string category)
        {
            this.category = category;
        }
    }
}
