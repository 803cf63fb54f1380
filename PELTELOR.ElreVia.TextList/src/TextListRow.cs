// Written for this build: a row of a text list (the plug-in's row class was not shipped with 274).
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>A row of a text list: its id, its default text and a text per language.</summary>
    public class TextListRow : ITextListRow
    {
        readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        public string ID { get; set; } = string.Empty;

        public string Default { get; set; } = string.Empty;

        /// <summary>Marks a row to be written by an export of the changed rows only.</summary>
        public bool Changed { get; set; }

        /// <summary>The languages the row has a text for.</summary>
        public string[] Languages
        {
            get { return _texts.Keys.ToArray(); }
        }

        /// <summary>The text of the language; empty when the row has none.</summary>
        public string GetText(string stLanguage)
        {
            string stText;
            return _texts.TryGetValue(stLanguage, out stText) ? stText : string.Empty;
        }

        public void SetText(string stLanguage, string stText)
        {
            _texts[stLanguage] = stText ?? string.Empty;
        }

        internal TextListRow Clone()
        {
            var row = new TextListRow { ID = ID, Default = Default, Changed = Changed };
            foreach (var text in _texts)
                row._texts.Add(text.Key, text.Value);
            return row;
        }
    }
}
