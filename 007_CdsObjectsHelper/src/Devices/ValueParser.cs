/*
 * Turns text into an int or a bool, returning false on bad input instead of throwing.
 */
namespace CdsObjectsHelper.Devices
{
    using System.ComponentModel.Composition;

    using PELTELOR.ElreVia.Core.Components;

    [TypeGuid("{223c3af3-8348-41b0-a247-8c55d8fc13be}")]
    public class ValueParser : IValueParser
    {
        public bool TryParseInt32(string value, out int result)
        {
            // On failure, including null input, int.TryParse leaves result at 0.
            var success = int.TryParse(value, out result);
            return success;
        }

        public bool TryParseBool(string value, out bool result)
        {
            // Accept 0, 1, False, false, True and true.

            var success = bool.TryParse(value, out result);
            if (success)
            {
                return true;
            }

            // Falls back to an integer only after bool.TryParse fails, which leaves result false:
            // "1" gives true, "0" gives false, and "2" or "yes" return false.
            success = TryParseInt32(value, out var integer);
            if (!success)
            {
                return false;
            }

            if ((integer != 0) && (integer != 1))
            {
                return false;
            }

            result = integer == 1;
            return true;
        }
    }
}
