// 283's own code that was not shipped, written for this build.
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    /// <summary>
    /// A string and a number kept as one string, "number:string", so that the string may hold any
    /// character (it is everything after the first colon).
    /// </summary>
    class KeyIntAsStringTuple
    {
        internal KeyIntAsStringTuple(string stringValue, int intValue)
        {
            StringValue = stringValue;
            IntValue = intValue;
        }

        internal string StringValue { get; }

        internal int IntValue { get; }

        public override string ToString()
        {
            return IntValue.ToString(CultureInfo.InvariantCulture) + ":" + StringValue;
        }

        /// <summary>
        /// Null when the text has no colon or no number before it.
        /// </summary>
        internal static KeyIntAsStringTuple TryParse(string st)
        {
            if (st == null) throw new ArgumentNullException("st");
            int colon = st.IndexOf(':');
            int intValue;
            if (colon < 0 || !int.TryParse(st.Substring(0, colon), NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
            {
                return null;
            }
            return new KeyIntAsStringTuple(st.Substring(colon + 1), intValue);
        }
    }
}
