/*
 * Maps names to ICopyable entries. Values that are already ICopyable are stored as given, and
 * anything else is wrapped in ValueData<T>. Get unwraps using the caller's T, and Duplicate copies
 * each entry through its own Copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataTable
{
    Dictionary<string, ICopyable> data = new Dictionary<string, ICopyable>();

    public void Add<T>(string entryName, T inData)
    { 
        // ICopyable values are stored by reference, not copied, and reusing a name makes
        // Dictionary.Add throw ArgumentException.
        if (inData is ICopyable copyable)
        {
            data.Add(entryName, copyable);
        }
        else
        {
            data.Add(entryName, new ValueData<T>() { data = inData });
        }
    }

    public T Get<T>(string entryName)
    {
        data.TryGetValue(entryName, out ICopyable entry);
        if (entry is ValueData)
        {
            // T must match the type used in Add exactly. For example, Add("n", 3) stores
            // ValueData<int>, so Get<float>("n") throws InvalidCastException.
            var vData = (ValueData<T>)entry;
            return vData.data;
        }
        else
        {
            // For a missing name, entry is null, and this cast yields null for reference types.
            return (T)entry;
        }
    }

    // Create a new data table and copy all values to it
    public DataTable Duplicate()
    {
        DataTable newTable = new DataTable();

        foreach (var entry in data)
        {
            // Make a copy
            ICopyable copy = entry.Value.Copy();

            // Add to new table
            newTable.data.Add(entry.Key, copy);
        }

        return newTable;
    }

    /// <summary>
    /// After duplication, table2 holds a MemberwiseClone of testData, so later changes to
    /// testData.data in table1 do not reach table2.
    /// </summary>
    public static void TestClass()
    {
        DataTable table1 = new DataTable();

        Vector3 posData = new Vector3(3, 1, 4);
        TestData testData = new TestData();
        testData.data = 98765;

        table1.Add("positionData", posData);
        table1.Add("name", "Morgan");
        table1.Add("testData", testData);

        var table2 = table1.Duplicate();

    }

}
