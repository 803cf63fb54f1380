/*
 * An unchangeable pair of a language's own text and an optional base text taken from a base
 * language. EffectiveText prefers the own text whenever it is not null, even when it is an empty
 * string. Empty and BaseEmpty treat null and the empty string alike.
 */
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualStyles
{
    [DebuggerDisplay("Text: {_text}, Base: {_optBaseText}")]
    class LocalizationTextEntry
    {
        internal LocalizationTextEntry(string text, string optBaseText= null)
        {
            _text = text;
            _optBaseText = optBaseText;
        }


        /// <summary>
        /// Only the array is new; both arrays refer to the same entry objects.
        /// </summary>
        internal static LocalizationTextEntry[] CloneArray(LocalizationTextEntry[] src)
        {
            LocalizationTextEntry[] arrDst = new LocalizationTextEntry[src.Length];
            for (int i = 0; i < src.Length; i++)
            {
                arrDst[i] = src[i];
            }
            return arrDst;
        }

        /// <summary>
        /// Keeps the own text and drops the base text. An entry with a null or empty own text
        /// becomes an entry whose text is an empty string.
        /// </summary>
        internal static LocalizationTextEntry FromTextOrEmpty(LocalizationTextEntry src)
        {
            if (src.Empty)
            {
                return CreateEmpty();
            }
            else
            {
                return new LocalizationTextEntry(src._text);
            }
        }


        internal bool CompletelyEmpty
        {
            get
            {
                return string.IsNullOrEmpty(_text) && string.IsNullOrEmpty(_optBaseText);
            }
        }

        internal bool Empty
        {
            get
            {
                return string.IsNullOrEmpty(_text);
            }
        }

        internal bool BaseEmpty
        {
            get
            {
                return string.IsNullOrEmpty(_optBaseText);
            }
        }


        /// <summary>
        /// The own text is an empty string, not null. RemoveBaseOnlyContent therefore keeps the
        /// entry, and its EffectiveText is the empty string.
        /// </summary>
        internal static LocalizationTextEntry CreateEmpty()
        {
            return new LocalizationTextEntry(string.Empty);
        }


        internal static LocalizationTextEntry[] CreateArrayOfEmptyEntries(int count)
        {
            LocalizationTextEntry[] entries = new LocalizationTextEntry[count];
            for (int i = 0; i < count; i++)
            {
                entries[i] = CreateEmpty();
            }
            return entries;
        }


        internal string BaseText
        {
            get
            {
                return _optBaseText;
            }
        }

        internal string EffectiveText
        {
            get
            {
                if (_text != null)
                {
                    return Text;
                }
                else
                {
                    return _optBaseText;
                }
            }
        }

        internal string Text
        {
            get
            {
                return _text;
            }
        }


        readonly string _text;
        readonly string _optBaseText;
    }
}
