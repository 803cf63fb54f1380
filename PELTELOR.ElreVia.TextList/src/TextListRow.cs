// Written for this build: a row of a text list (the plug-in's row class was not shipped with 274).
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>A row of a text list: its id, its default text and a text per language.</summary>
    [Core.Components.TypeGuid("{4E1B7D92-35A8-4C6F-9D20-8B5E3F17A6C4}")]
    public class TextListRow : ITextListRow
    {
        readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        public string ID { get; set; } = string.Empty;

        public string Default { get; set; } = string.Empty;

        /// <summary>The list the row belongs to (its languages order <see cref="LanguageTexts"/>); null for a row of none.</summary>
        internal TextListObject Owner { get; set; }

        /// <summary>The texts in the order of the list's languages (without a list: of the row's own); setting an element sets that text.</summary>
        public System.Collections.ArrayList LanguageTexts
        {
            get { return new LanguageTextList(this, Owner != null ? Owner.Languages : Languages); }
            set
            {
                // the texts of the languages of the list (of the row's own without a list), in their order
                string[] languages = Owner != null ? Owner.Languages : Languages;
                _texts.Clear();
                for (int i = 0; value != null && i < value.Count && i < languages.Length; i++)
                    SetText(languages[i], value[i] as string);
            }
        }

        /// <summary>The texts of a row by the index of their language; an element set is written into the row.</summary>
        sealed class LanguageTextList : System.Collections.ArrayList
        {
            readonly TextListRow _row;
            readonly string[] _languages;

            internal LanguageTextList(TextListRow row, string[] languages)
                : base(languages.Select(row.GetText).ToArray())
            {
                _row = row;
                _languages = languages;
            }

            /// <summary>Inserting at a language's index sets that text (the list of a row's texts keeps one element per language).</summary>
            public override void Insert(int index, object value)
            {
                if (index >= 0 && index < _languages.Length)
                    _row.SetText(_languages[index], value as string);
                base.Insert(index, value);
            }

            public override object this[int index]
            {
                get { return base[index]; }
                set
                {
                    base[index] = value;
                    _row.SetText(_languages[index], value as string);
                }
            }
        }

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
            var row = new TextListRow { ID = ID, Default = Default, Changed = Changed, Owner = Owner };
            foreach (var text in _texts)
                row._texts.Add(text.Key, text.Value);
            return row;
        }
    }
}
