/*
 * A ScriptableObject whose NameID is simply its asset name.
 */
using UnityEngine;

class DatabaseObject : ScriptableObject
{
    public string NameID => name;
}
