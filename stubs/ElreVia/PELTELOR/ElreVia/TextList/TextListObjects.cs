// Stand-in of the host (IDE core) type TextListObjects: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Members of the host's ITextListObject that the stand-in's interface leaves out (parts implement it): lookups of rows
    /// by their id, through the rows the interface gives.
    /// </summary>
    public static class TextListObjects
    {
        /// <summary>Whether a row from <paramref name="nStart"/> on has the id (ignoring case); its index, else -1.</summary>
        public static bool ContainsText(this ITextListObject textList, string stId, int nStart, out int nIndex)
        {
            for (nIndex = Math.Max(0, nStart); nIndex < textList.Count; nIndex++)
                if (string.Equals(textList.GetTextListRowAt(nIndex).ID, stId, StringComparison.OrdinalIgnoreCase))
                    return true;
            nIndex = -1;
            return false;
        }

        /// <summary>The text of the row with the id in the language (its default text when the language is empty, not in the list or has no text); null when no row has the id.</summary>
        public static string GetTextFromID(this ITextListObject textList, string stId, string stLanguage)
        {
            int nIndex;
            if (!textList.ContainsText(stId, 0, out nIndex))
                return null;
            ITextListRow row = textList.GetTextListRowAt(nIndex);
            int nLanguage = string.IsNullOrEmpty(stLanguage) || textList.Languages == null ? -1 : textList.Languages.IndexOf(stLanguage);
            if (nLanguage < 0)
                for (int i = 0; textList.Languages != null && i < textList.Languages.Count; i++)
                    if (string.Equals(Convert.ToString(textList.Languages[i]), stLanguage, StringComparison.OrdinalIgnoreCase))
                        nLanguage = i;
            string stText = nLanguage >= 0 && row.LanguageTexts != null && nLanguage < row.LanguageTexts.Count ? Convert.ToString(row.LanguageTexts[nLanguage]) : null;
            return string.IsNullOrEmpty(stText) ? row.Default : stText;
        }
    }
}
