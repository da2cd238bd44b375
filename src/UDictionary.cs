// A dictionary that Unity can serialize: its keys and values are kept in two parallel lists.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
{
    /// <summary>
    /// Entry i of keys pairs with entry i of values; Add appends to both, so the two lists keep the
    /// same length and order.
    /// </summary>
    [SerializeField] private List<TKey> keys = new List<TKey>();
    [SerializeField] private List<TValue> values = new List<TValue>();

    public TValue this[TKey key]
    {
        get
        {
            // Lookups use a linear IndexOf with the key type's default equality, so each read
            // scans up to the whole key list.
            int index = keys.IndexOf(key);
            if (index < 0)
                throw new KeyNotFoundException($"Key not found: {key}");
            return values[index];
        }
    }

    public bool ContainsKey(TKey key)
    {
        return keys.Contains(key);
    }

    public void Add(TKey key, TValue value)
    {
        // Rejecting duplicates keeps each key in the list once, so IndexOf's first match is the
        // key's only entry.
        if (keys.Contains(key))
            throw new ArgumentException($"Key already added: {key}");
        keys.Add(key);
        values.Add(value);
    }

    public bool TryGetValue(TKey key, out TValue value)
    {
        int index = keys.IndexOf(key);
        // A missing key gives default(TValue) and false.
        value = index < 0 ? default : values[index];
        return index >= 0;
    }

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
    {
        // Pairs come out in the order they were added.
        for (int i = 0; i < keys.Count; i++)
            yield return new KeyValuePair<TKey, TValue>(keys[i], values[i]);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
