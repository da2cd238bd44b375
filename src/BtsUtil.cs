// General helpers: the Unix time, string lists read from text files, and array copies.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class BtsUtil
{
    public static long GetUnixTime()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    // One entry per non-blank line, trimmed; a written "\n" inside a line becomes a line break.
    public static string[] ConvertSpecialStringListFileToStringArray(TextAsset file)
    {
        List<string> entries = new List<string>();
        foreach (string line in file.text.Split('\n'))
        {
            string entry = line.Trim();
            if (entry.Length > 0)
                entries.Add(entry.Replace("\\n", "\n"));
        }
        return entries.ToArray();
    }

    // A new array; elements that can copy themselves are copied too.
    public static T[] ArrayCopy<T>(T[] array)
    {
        T[] copy = new T[array.Length];
        for (int i = 0; i < array.Length; i++)
            copy[i] = array[i] is ICopyable copyable ? (T)copyable.Copy() : array[i];
        return copy;
    }
}
