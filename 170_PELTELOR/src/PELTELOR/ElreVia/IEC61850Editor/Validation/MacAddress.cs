/*
 * Holds a six-byte MAC address with a validity flag. It can be filled from a byte array, from a
 * 12- or 17-character hex string, or from two 32-bit halves. String input is first normalized by
 * ParseMacAddress to 12 uppercase hex digits and then converted to bytes by GetDataFromHexString.
 * Invalid input only clears the flag and leaves the stored bytes as they were. The getters return
 * null or 0 while the address is invalid, and the two string getters print the bytes as uppercase
 * hex. TooManyDeviceException carries a fixed message.
 */
using System;

namespace PELTELOR.ElreVia.IEC61850Editor.Validation
{
    /// <summary>
    /// Exception to be thrown if more than 1 device is created during import
    /// </summary>
    class TooManyDeviceException : Exception
    {
        public TooManyDeviceException()
            : base("Multiple devices to import are not support. Import is aborted.")
        {
        }
    }

    internal class MacAddress
    {
        /// <summary>
        /// A new instance is invalid, and its bytes are all zero until one of the setters succeeds.
        /// </summary>
        private bool _bIsValid = false;
        private byte[] _adr = new byte[6];

        public MacAddress()
        {
        }

        public MacAddress(string st)
        {
            SetMacAddress(st);
        }

        public byte[] GetMacAddressByte()
        {
            return _adr;
        }

        /// <summary>
        /// Initialization with 6-byte MAC-Address
        /// </summary>
        /// <param name="b">MacAdress (byte[6])</param>
        public void SetMacAddress(byte[] b)
        {
            if (b.Length == 6)
            {
                // Stores the caller's array itself, so later changes to that array show through
                // here and in the arrays this class returns.
                _adr = b;
                _bIsValid = true;
            }
            else
            {
                _bIsValid = false;
            }
        }

        /// <summary>
        /// Initialization with 12- or 17-character MAC-Address (e.g. F820A1130DE4 or 84-25-DB-10-00-0C)
        /// </summary>
        /// <param name="st">MAC-Adress-String</param>
        public void SetMacAddress(string st)
        {
            string stTmp = ParseMacAddress(st);
            // The is-test is false for null, so this branch runs only when parsing succeeded. The
            // bytes are then copied into the existing array.
            if (stTmp is string)
            {
                byte[] b;
                b = GetDataFromHexString(stTmp, 6);

                for (int i = 0; i < 6; i++)
                {
                    _adr[i] = b[i];
                }

                _bIsValid = true;
            }
            else
            {
                _bIsValid = false;
            }
        }

        public bool IsValid 
        {
            get
            {
                return _bIsValid;
            }
        }

        /// <summary>
        /// First 4 digits of MAC-Address ([0] [1])
        /// </summary>
        /// <returns>Unsigned 32-Bit Value</returns>
        public UInt32 FirstDWord
        {
            get
            {
                if (IsValid == true)
                {
                    // Packs bytes 0 and 1 big-endian; for example, 84-25-... gives 0x8425.
                    return (((UInt32)_adr[0]) << 8 | _adr[1]);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // Only bits 8 to 15 and 0 to 7 are kept, so 0x12348425 stores 84 and 25. Setting
                // either half marks the whole address valid, even if the other half was never set.
                _adr[0] = (byte)((value & 0x0000FF00) >> 8);
                _adr[1] = (byte)(value & 0x000000FF);
                _bIsValid = true;
            }
        }

        /// <summary>
        /// Second 8 digits of MAC-Address ([2] [3] [4] [5])
        /// </summary>
        /// <returns>Unsigned 32-Bit Value</returns>
        public UInt32 SecondDWord
        {
            get
            {
                if (IsValid == true)
                {
                    // Packs bytes 2 to 5 big-endian; for example, ...-DB-10-00-0C gives
                    // 0xDB10000C.
                    return (((UInt32)_adr[2]) << 24 | ((UInt32)_adr[3]) << 16 | (((UInt32)_adr[4]) << 8) | _adr[5]);
                }
                else
                {
                    return 0;
                }

            }
            set
            {
                _adr[2] = (byte)((value & 0xFF000000) >> 24);
                _adr[3] = (byte)((value & 0x00FF0000) >> 16);
                _adr[4] = (byte)((value & 0x0000FF00) >> 8);
                _adr[5] = (byte)(value & 0x000000FF);
                _bIsValid = true;
            }
        }

        /// <summary>
        /// Get 12-character Address
        /// </summary>
        /// <returns>12-character MAC-address or null when it's not valid</returns>
        public string GetMacAddress()
        {
            if (!IsValid)
            {
                return null;
            }

            string st = String.Empty;
            for (int i = 0; i < 6; i++)
            {
                // ToString("x") gives lowercase and drops a leading zero, so each byte is padded
                // to two digits before the whole string is uppercased; 0x0C becomes 0c, then 0C.
                st += _adr[i].ToString("x").PadLeft(2, '0');
            }

            return st.ToUpperInvariant();
        }

        /// <summary>
        /// Get MAC-Address as Byte[6]
        /// </summary>
        public byte[] GetMacAddressArray
        {
            get
            {
                return _adr;
            }
        }

        /// <summary>
        /// Get 17-character Address
        /// </summary>
        /// <returns>17-character MAC-address or null when it's not valid</returns>
        public string GetDashedMacAddress()
        {
            if (!IsValid)
            {
                return null;
            }

            String st = String.Empty;
            for (int i = 0; i < 6; i++)
            {
                st += _adr[i].ToString("x").PadLeft(2, '0');
            }

            // Each index counts the dashes already inserted, so 8425DB10000C becomes
            // 84-25-DB-10-00-0C.
            st = st.Insert(2, "-").Insert(5, "-").Insert(8, "-").Insert(11, "-").Insert(14, "-");

            return st.ToUpperInvariant();

        }

        /// <summary>
        /// Convert MAC-Address-String into a 12-character hex string
        /// </summary>
        /// <param name="st">MAC-Address-String</param>
        /// <returns>12-character MAC-String or null when it's not valid</returns>
        private string ParseMacAddress(string st)
        {
            // All twelve characters must be hex digits; lowercase input is accepted because the
            // check runs on an uppercase copy.
            if (st.Length == 12)
            {
                String st_temp = st.ToUpperInvariant();

                for (int i = 0; i < 12; i++)
                {
                    char c = st_temp[i];

                    if (!Char.IsDigit(c)
                        && c != 'A' && c != 'B' && c != 'C' && c != 'D' && c != 'E' && c != 'F')
                    {
                        return null;
                    }
                }

                return st_temp;
            }
            else if (st.Length == 17)
            {
                // Removes the characters at 14, 11, 8, 5 and 2, starting from the right so the
                // earlier indices stay valid. The removed characters are not checked, so any
                // separator is accepted.
                String st_temp = st.Remove(14, 1).Remove(11, 1).Remove(8, 1).Remove(5, 1).Remove(2, 1).ToUpperInvariant();

                for (int i = 0; i < 12; i++)
                {
                    char c = st_temp[i];

                    if (!Char.IsDigit(c)
                        && c != 'A' && c != 'B' && c != 'C' && c != 'D' && c != 'E' && c != 'F')
                    {
                        return null;
                    }
                }

                return st_temp;
            }

            // Any other length yields null.
            return null;
        }

        /// <summary>
        /// Get Data from hex-Field
        /// </summary>
        /// <param name="st">Hex-String</param>
        /// <returns>Value as Array</returns>
        private byte[] GetDataFromHexString(string st, int length)
        {
            // Each byte takes its high nibble from the even character and its low nibble from the
            // odd one; for example, "F8" gives 0xF0 | 0x8 = 0xF8. Returns null at the first
            // non-hex character.
            byte[] b = new byte[length];

            for (int i = 0; i < length; i++)
            {
                char c = st[2 * i + 1];
                if (c >= '0' && c <= '9')
                {
                    b[i] = (byte)(c - '0');
                }
                else if (c >= 'a' && c <= 'f')
                {
                    b[i] = (byte)(10 + (c - 'a'));
                }
                else if (c >= 'A' && c <= 'F')
                {
                    b[i] = (byte)(10 + (c - 'A'));
                }
                else
                {
                    return null;
                }

                c = st[2 * i];
                if (c >= '0' && c <= '9')
                {
                    b[i] |= (byte)((c - '0') << 4);
                }
                else if (c >= 'a' && c <= 'f')
                {
                    b[i] |= (byte)((10 + (c - 'a')) << 4);
                }
                else if (c >= 'A' && c <= 'F')
                {
                    b[i] |= (byte)((10 + (c - 'A')) << 4);
                }
                else
                {
                    return null;
                }
            }

            return b;
        }
    }
}
