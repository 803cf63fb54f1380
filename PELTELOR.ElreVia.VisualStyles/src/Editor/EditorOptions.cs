// 283's own code that was not shipped, written for this build: per style file, the selected keys and the focused
// cell of the strings page, kept for this session so that a page reopened on the file shows them again.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    static class EditorOptions
    {
        static readonly Dictionary<string, List<string>> s_selectedLocalizations = new Dictionary<string, List<string>>();
        static readonly Dictionary<string, string> s_focusedLocalizations = new Dictionary<string, string>();

        internal static IEnumerable<string> GetSelectedLocalizations(string filePath)
        {
            List<string> keys;
            return s_selectedLocalizations.TryGetValue(filePath, out keys) ? keys : new List<string>();
        }

        internal static void SetSelectedLocalizations(string filePath, IEnumerable<string> keys)
        {
            s_selectedLocalizations[filePath] = new List<string>(keys);
        }

        internal static FocusLocalization GetFocusedLocalization(string filePath)
        {
            string stored;
            return s_focusedLocalizations.TryGetValue(filePath, out stored) ? FocusLocalization.TryParse(stored) : null;
        }

        /// <summary>
        /// A null key stores that nothing was focused.
        /// </summary>
        internal static void SetFocusedLocalization(string filePath, string key, int columnIndex)
        {
            if (key == null)
            {
                s_focusedLocalizations.Remove(filePath);
            }
            else
            {
                s_focusedLocalizations[filePath] = new FocusLocalization(key, columnIndex).ToString();
            }
        }
    }
}
