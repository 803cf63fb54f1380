// Missing code of part 261 (not shipped with it), written for this build: the check of a number a page's model holds as text.
using System;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    internal static class Validator
    {
        /// <summary>Whether the text is a number of type <typeparamref name="T"/> (IEC literals too); else the error to show.</summary>
        internal static bool CheckNumber<T>(string stText, out string stError) where T : IConvertible
        {
            bool bOverflow;
            if (ConvertIEC.TryParseNumeric(stText, out T value, out bOverflow))
            {
                stError = string.Empty;
                return true;
            }
            stError = bOverflow ? string.Format(Res.ErrorNumberOutOfRange, stText, typeof(T).Name) : string.Format(Res.ErrorNoNumber, stText);
            return false;
        }
    }
}
