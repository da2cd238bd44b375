/*
 * A dialog asset whose messages come from text files rather than its entries. When it is enabled,
 * each file is parsed into a list of lines, and GetMessage(index) returns a random line from file
 * index. Editor validation grows the entries array to at least the file count and overwrites their
 * text.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelowTheStone
{
    [CreateAssetMenu(
        menuName = "Below The Stone/Dialog Data",
        fileName = "New Random Dialog Data"
    )]
    public class RandomDialogData : DialogData
    {
        [SerializeField]
        List<TextAsset>
            randomDialogsFile;

        private List<string[]> randomDialogs = new List<string[]>();

        void OnValidate()
        {
            // There are more files for randomized text than there are dialog entries. Handle that.
            if (entries.Length < randomDialogsFile.Count)
            {
                DialogEntry[] newEntries = new DialogEntry[randomDialogsFile.Count];
                System.Array.Copy(entries, newEntries, entries.Length);
                entries = newEntries;
            }

            foreach (DialogEntry entry in entries)
            {
                if (entry == null) continue;
                entry.text = "Text entry is NOT used for Random Dialog Data. \n Please refer to randomDialogsFile.";
                entry.speakerName = ""; // just to nullify it
            }
        }

        void OnEnable()
        {
            for (int i = 0; i < randomDialogsFile.Count; i++)
            {
                string[] rawText =
                    BtsUtil.ConvertSpecialStringListFileToStringArray(
                        randomDialogsFile[i]
                    );
                randomDialogs.Add(rawText);
            }
        }

        /// <summary>
        /// Random.Range with ints excludes the upper bound, so every line can be picked. Each
        /// parsed file must yield at least one line, because an empty one leaves no valid index.
        /// </summary>
        public override string GetMessage(int index) =>
            randomDialogs[index][Random.Range(0, randomDialogs[index].Length)];
    }
}
