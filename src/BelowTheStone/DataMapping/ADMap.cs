// A map of named int, float, Vector3 and string values that is written to and read back from a binary stream.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace BelowTheStone.DataMapping
{
    /// <summary>
    /// Holds one entry per key; iteration follows the dictionary's enumeration order.
    /// </summary>
    public class ADMap : IEnumerable<KeyValuePair<string, ADMap.Entry>>
    {
        public enum DataType : byte
        {
            Int,
            Float,
            Vector3,
            String
        }

        /// <summary>
        /// data holds the boxed value whose runtime type matches type, since WriteToStream casts it
        /// by type.
        /// </summary>
        public class Entry
        {
            public DataType type;
            public object data;
        }

        private readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();

        /// <summary>
        /// Adding an existing key replaces its entry, and the type may change with it.
        /// </summary>
        public void Add(string key, int value) => entries[key] = new Entry { type = DataType.Int, data = value };
        public void Add(string key, float value) => entries[key] = new Entry { type = DataType.Float, data = value };
        public void Add(string key, Vector3 value) => entries[key] = new Entry { type = DataType.Vector3, data = value };
        public void Add(string key, string value) => entries[key] = new Entry { type = DataType.String, data = value };

        public void WriteToStream(BinaryWriter writer)
        {
            // The layout is an Int32 count, then for each entry a length-prefixed key, a type byte
            // and the payload: an Int32, a Single, three Singles, or a length-prefixed string.
            writer.Write(entries.Count);
            foreach (KeyValuePair<string, Entry> pair in entries)
            {
                writer.Write(pair.Key);
                writer.Write((byte)pair.Value.type);
                switch (pair.Value.type)
                {
                    case DataType.Int:
                        writer.Write((int)pair.Value.data);
                        break;
                    case DataType.Float:
                        writer.Write((float)pair.Value.data);
                        break;
                    case DataType.Vector3:
                        Vector3 v = (Vector3)pair.Value.data;
                        writer.Write(v.x);
                        writer.Write(v.y);
                        writer.Write(v.z);
                        break;
                    // String values are written by this default branch.
                    default:
                        writer.Write((string)pair.Value.data);
                        break;
                }
            }
        }

        public void ReadFromStream(BinaryReader reader)
        {
            // Replaces all contents; reads must mirror WriteToStream field for field, or every
            // later entry is misread.
            entries.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string key = reader.ReadString();
                // Any type byte other than Int, Float or Vector3 is read as a string, matching the
                // writer's default branch.
                DataType type = (DataType)reader.ReadByte();
                object data;
                switch (type)
                {
                    case DataType.Int:
                        data = reader.ReadInt32();
                        break;
                    case DataType.Float:
                        data = reader.ReadSingle();
                        break;
                    case DataType.Vector3:
                        // C# evaluates arguments left to right, so x, y and z are read in the
                        // order they were written.
                        data = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                        break;
                    default:
                        data = reader.ReadString();
                        break;
                }
                // If a key appears twice in the stream, the later entry wins.
                entries[key] = new Entry { type = type, data = data };
            }
        }

        /// <summary>
        /// Yields the stored Entry objects themselves, so changing one changes the map.
        /// </summary>
        public IEnumerator<KeyValuePair<string, Entry>> GetEnumerator() => entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
