/*
 * Editor context-menu helpers that write four fields into an ADMap and save it as binary to a file
 * on the desktop. They can also read the file back, printing each key with its data.
 */
using BelowTheStone;
using BelowTheStone.DataMapping;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public class TestFileSave : MonoBehaviour
{
    public int MyNumber;
    public float MyFloat;
    public Vector3 MyVector;

    [ContextMenu("Save File")]
    void SaveFile()
    {
        ADMap map = new ADMap();
        map.Add("MyNumber", MyNumber);
        map.Add("MyFloat", MyFloat);
        map.Add("MyVector",MyVector);
        map.Add("Name", "Jordan");

        string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "/asdasdasd.txt";

        MonoBehaviour.print(path);

        // FileMode.Create overwrites any existing file at this path.
        FileStream serializer = new FileStream(path, FileMode.Create);
        BinaryWriter writer = new BinaryWriter(serializer);
        map.WriteToStream(writer);
        serializer.Close();
    }

    [ContextMenu("Load File")]
    void LoadFile()
    {
        ADMap map = new ADMap();

        string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "/asdasdasd.txt";
        MonoBehaviour.print(path);

        // FileMode.Open throws if the file hasn't been saved yet.
        using (FileStream serializer = new FileStream(path, FileMode.Open))
        {
            BinaryReader reader = new BinaryReader(serializer);
            map.ReadFromStream(reader);
            serializer.Close();
        }

        foreach (var keypair in map)
        {
            // Each entry prints as a tuple of key and stored data.
            MonoBehaviour.print((keypair.Key, keypair.Value.data));
        }
    }

    /// <summary>
    /// Bindings to the Windows console functions in kernel32; they only resolve on Windows.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "AllocConsole")]
    public static extern bool AllocConsole();

    [DllImport("kernel32.dll", EntryPoint = "FreeConsole")]
    public static extern bool FreeConsole();

    void Test()
    {

    }
}
