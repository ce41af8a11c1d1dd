/*
 * Asset for one credits block: a title as a string link or plain text, plus its entries.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "New CreditsData.asset", menuName = "CreditsData", order = 900)]
public class CreditsData : ScriptableObject
{
    [Serializable]
    public class Entry
    {
        public string Name;
        /// <summary>
        /// Shown instead of Name after the good ending.
        /// </summary>
        public string NicknameVariant;

        [TextAreaAttribute]
        public string Position;
    }

    public StringLink Title;
    public string TitleString;

    public Entry[] Entries;

    public int StartIndex;
    public int NumEntries;
}
