/*
 * Event argument types for three changes: a renamed key, a changed localization text, and a key
 * added together with its texts. A key-and-column pair, FocusLocalization, comes with them. The
 * changed and added arguments get their key from StyleLanguageEventArgsBase. The rename argument
 * carries both keys and derives from EventArgs directly. FocusLocalization converts to and from a
 * string through KeyIntAsStringTuple.
 */
using System;


namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    abstract class StyleLanguageEventArgsBase : EventArgs
    {
        internal StyleLanguageEventArgsBase(string key)
        {
            _key = key;
        }

        internal string Key
        {
            get
            {
                return _key;
            }
        }

        private string _key;
    }


    class StyleLanguageKeyModifiedEventArgs : EventArgs
    {
        internal StyleLanguageKeyModifiedEventArgs(string oldKey, string newKey)
        {
            _oldKey = oldKey;
            _newKey = newKey;
        }

        internal string OldKey
        {
            get { return _oldKey; }
        }

        internal string NewKey
        {
            get { return _newKey; }
        }

        private string _oldKey;
        private string _newKey;
    }


    class StyleLanguageLocalizationModifiedEventArgs : StyleLanguageEventArgsBase
    {
        /// <summary>
        /// langIndex is kept as given; nothing here checks it against the number of languages.
        /// </summary>
        internal StyleLanguageLocalizationModifiedEventArgs(string key, string newLocalization, int langIndex)
            : base(key)
        {
            _newLocalization = newLocalization;
            _langIndex = langIndex;
        }

        internal string NewLocalization
        {
            get
            {
                return _newLocalization;
            }
        }

        internal int LanguageIndex
        {
            get
            {
                return _langIndex;
            }
        }

        private string _newLocalization;

        private int _langIndex;
    }


    class StyleLanguageLocalizationAddedEventArgs : StyleLanguageEventArgsBase
    {
        internal StyleLanguageLocalizationAddedEventArgs(string key, LocalizationTextEntry[] languageTexts)
            : base(key)
        {
            // The array is stored by reference, not copied, so LanguageTexts returns the caller's
            // own array.
            _languageTexts = languageTexts;
        }

        internal LocalizationTextEntry[] LanguageTexts
        {
            get
            {
                return _languageTexts;
            }
        }
        private LocalizationTextEntry[] _languageTexts;
    }


    class FocusLocalization
    {
        internal FocusLocalization(string key, int columnIndex)
        {
            _dataTuple = new KeyIntAsStringTuple(key, columnIndex);
        }

        internal string Key
        {
            get
            {
                return _dataTuple.StringValue;
            }
        }

        internal int ColumnIndex
        {
            get
            {
                return _dataTuple.IntValue;
            }
        }

        /// <summary>
        /// Hands out the tuple's string form, which is the input that TryParse reads back through
        /// KeyIntAsStringTuple.TryParse.
        /// </summary>
        public override string ToString()
        {
            return _dataTuple.ToString();
        }

        /// <summary>
        /// Never throws to the caller. A null result from the tuple parse and any exception it
        /// raises both end up as null, so callers need only a null check.
        /// </summary>
        internal static FocusLocalization TryParse(string st)
        {
            try
            {
                KeyIntAsStringTuple tuple = KeyIntAsStringTuple.TryParse(st);
                if (tuple != null)
                {
                    return new FocusLocalization(tuple.StringValue, tuple.IntValue);
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        private KeyIntAsStringTuple _dataTuple;
    }
}
