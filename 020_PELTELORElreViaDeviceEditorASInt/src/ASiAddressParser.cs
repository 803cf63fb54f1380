/*
 * Converts between a slave address written as a number 0 to 31 with an A or B suffix and a single
 * byte, where A addresses become 0 to 31 and B addresses 32 to 63. TryParseAddress and Format are
 * inverses over that range, and CheckZero recognizes address zero in its three spellings.
 */
using System;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceEditorASInterface
{
    class ASiAddressParser
    {
        #region public methods

        internal static bool TryParseAddress(string address, out byte byAddress)
        {
            // Null fails at once. The pattern needs one or two digits followed by one character
            // from the class A, '|' or B, so the digits always start at index 0 and the suffix
            // index is above zero.
            bool isMatch = address != null && Regex.Match(address, @"^\d{1,2}[A|B]$").Success;
            byte byAddr = 0;
            if (isMatch)
            {
                int apos = address.IndexOf("A");
                int bpos = address.IndexOf("B");
                if (apos > 0)
                {
                    bool result = byte.TryParse(address.Substring(0, apos), out byAddr) && byAddr <= 31;
                    byAddress = byAddr;
                    return result;
                }
                else if (bpos > 0)
                {
                    bool result = byte.TryParse(address.Substring(0, bpos), out byAddr) && byAddr <= 31;
                    if (result)
                    {
                        // B addresses sit 32 above A addresses, so "12B" parses to 12 and is
                        // returned as 44.
                        byAddress = (byte)(byAddr + 32);
                        return result;
                    }
                    else
                    {
                        byAddress = 0;
                        return result;
                    }
                }
                else
                {
                    byAddress = 0;
                    return false;
                }
            }
            else
            {
                byAddress = 0;
                return false;
            }
        }

        internal static String Format(byte byAddress)
        {
            // Example: 44 formats as "12B" and 5 as "5A".
            if (byAddress < 32)
                return byAddress + "A";
            else
                return (byAddress - 32) + "B";
        }

        internal static bool CheckZero(string stAddress)
        {
            return !string.IsNullOrEmpty(stAddress) && (stAddress == "0" || stAddress == "0A" || stAddress == "0B"); 
        }

        #endregion public methods
    }
}
