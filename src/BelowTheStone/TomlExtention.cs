/*
 * Helpers for Tommy tables: guarded key updates, numeric reads, deep copies and recursive filling
 * of missing keys from another table.
 */
using System;

using Tommy;

namespace BelowTheStone
{
    internal static class TomlExtention
    {
        /// <summary>
        /// Only replaces keys that already exist; an unknown key logs an error and leaves the table
        /// unchanged.
        /// </summary>
        public static void Set(this TomlTable table, string key, TomlNode value)
        {
            if (table.HasKey(key))
            {
                table[key] = value;
            }
            else
            {
                UnityEngine.Debug.LogError($"Trying to update a value in a TOML table that doesn't currently exist: {key}");
            }
        }

        /// <summary>
        /// Returns integers converted to float, and 0 for any non-numeric node.
        /// </summary>
        public static float AsNumber(this TomlNode node)
        {
            if (node.IsFloat)
            {
                return node.AsFloat;
            }
            else if (node.IsInteger)
            {
                return node.AsInteger.Value;
            }
            return 0;
        }

        /// <summary>
        /// Builds new nodes recursively, so the copy shares nothing with the original. Types not
        /// handled here, such as arrays, throw an exception.
        /// </summary>
        public static TomlNode MakeCopy(this TomlNode node)
        {
            if (node.IsInteger)
            {
                return new TomlInteger() { Value = node.AsInteger };
            }
            if (node.IsFloat)
            {
                return new TomlFloat() { Value = node.AsFloat };
            }
            if (node.IsString)
            {
                return new TomlString() { Value = node.AsString };
            }
            if (node.IsTable)
            {
                var tbl = new TomlTable();
                foreach (var pair in node.AsTable.RawTable)
                {
                    tbl.Add(pair.Key, pair.Value.MakeCopy());
                }
                return tbl;
            }
            if (node.IsBoolean)
            {
                return new TomlBoolean() { Value = node.AsBoolean };
            }
            throw new Exception("Trying to make copy of TomlNode, but the type is not handled");
        }

        /// <summary>
        /// Copies over only the keys missing from destination, and recurses into tables present in
        /// both, so existing values are kept. Copies are made so that the destination never shares
        /// nodes with source.
        /// </summary>
        public static void FillEmptyNodesWithOtherTable(TomlTable destination, TomlTable source)
        {
            foreach (var pair in source.RawTable)
            {
                TomlNode node;
                if (!destination.TryGetNode(pair.Key, out node))
                {
                    destination[pair.Key] = source[pair.Key].MakeCopy();
                }
                else if (node.IsTable)
                {
                    FillEmptyNodesWithOtherTable(node.AsTable, source[pair.Key].AsTable);
                }
            }
        }
    }
}
