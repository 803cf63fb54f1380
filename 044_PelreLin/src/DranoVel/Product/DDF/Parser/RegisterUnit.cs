/*
 * Models one device area from a DDF register description and converts between user addresses and
 * hex memory addresses. The XML constructor reads the device attributes and turns each child
 * element whose name contains "Address-" into an AddressInfo segment, keeping document order. The
 * segments form consecutive user ranges that start at the first segment's DeviceStart, and each
 * segment maps to its own HexMemoryStart. DeviceEnd, ConvertToHexMemAddress and
 * ConvertToUserAddress all walk the segments in that order. On dot devices each user unit has
 * DotRange.Length (16) dots, segment lengths count dots, and values are divided or multiplied by
 * 16 when moving between units and dots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using System.Text;
namespace PelreLin.DranoVel.Product.DDF.Parser
{
    /// <summary>
    /// Values equal the numeric radix and are passed straight to Convert as the base; INVAILD (17)
    /// is not a radix that Convert accepts.
    /// </summary>
    public enum InputBase
    {
        OCTAL = 8,
        DECIMAL = 10,
        HEXADECIMAL = 16,
        INVAILD = 17
    }
    public class RegisterUnit
    {
        /// <summary>
        /// Set to 0..15 by both constructors and never replaced. DotRange returns this same
        /// instance, so changing its bounds changes every dot calculation in this class.
        /// </summary>
        private DotRangeInfo dotRange;

        public RegisterUnit()
        {
            // HEXADECIMAL is 16, so the upper bound is 15 and DotRange.Length is 16.
            dotRange = new DotRangeInfo() { LowerBound = 0, UpperBound = (int)Enum.Parse(typeof(InputBase), InputBase.HEXADECIMAL.ToString()) - 1 };
        }
        public RegisterUnit(XElement deviceElem)
        {
            dotRange = new DotRangeInfo() { LowerBound = 0, UpperBound = (int)Enum.Parse(typeof(InputBase), InputBase.HEXADECIMAL.ToString()) - 1 };
            string tmpStr = null;
            DeviceName = deviceElem?.Attribute("Name")?.Value?.Trim();
            tmpStr = deviceElem?.Attribute("Visible")?.Value?.Trim();
            if (!string.IsNullOrEmpty(tmpStr))
            {
                // Any nonzero number means true. A missing or empty attribute leaves the default
                // false, and non-numeric text makes Convert.ToInt16 throw.
                Visible = Convert.ToInt16(tmpStr) == 0 ? false : true;
            }

            tmpStr = deviceElem?.Attribute("NumSys")?.Value?.Trim();
            // Enum.TryParse accepts a member name such as HEXADECIMAL. Anything it cannot parse
            // falls back to INVAILD, which ConvertToHexMemAddress cannot use as a base for non-dot
            // addresses.
            InputBase = Enum.TryParse(tmpStr, out InputBase inputBase) ? inputBase : InputBase.INVAILD;

            tmpStr = deviceElem?.Attribute("DataExchReadLocViStus")?.Value?.Trim();
            if (!string.IsNullOrEmpty(tmpStr))
            {
                DataExchReadLocalVisible = Convert.ToInt16(tmpStr) == 0 ? false : true;
            }

            tmpStr = deviceElem?.Attribute("DataExchWriteLocViStus")?.Value?.Trim();
            if (!string.IsNullOrEmpty(tmpStr))
            {
                DataExchWriteLocalVisible = Convert.ToInt16(tmpStr) == 0 ? false : true;
            }

            // Only direct children are scanned, matched on a substring of the element name. The
            // list keeps document order, and the range walks below depend on that order.
            IEnumerable<XElement> allAddressInfo = deviceElem.Elements().Where(el => el.Name.ToString().Contains("Address-"));
            AddressInfoList = new List<AddressInfo>();
            foreach (var item in allAddressInfo)
            {
                var info = new AddressInfo(item);
                AddressInfoList.Add(info);
            }
            // ObjType and IsDotAvbl
            tmpStr = deviceElem?.Attribute("ObjType")?.Value?.Trim();
            // Parses against the Type enum of this namespace, which takes precedence here over
            // System.Type.
            Type = Enum.TryParse(tmpStr, out Type type) ? type : Type.INVAILD;

            tmpStr = deviceElem?.Attribute("IsDotAvbl")?.Value?.Trim();
            if (!string.IsNullOrEmpty(tmpStr))
            {
                CanDot = Convert.ToInt16(tmpStr) == 0 ? false : true;
            }
            else
            {// The PDF does not define this attribute, we need the following patch.
                // Without IsDotAvbl, only BIT devices named X, Y, D or L get dots. The early
                // return skips the false default below.
                if (Type == Type.BIT)
                {
                    if (DeviceName == "X" || DeviceName == "Y" || DeviceName == "D" || DeviceName == "L")
                    {
                        CanDot = true;
                        return;
                    }
                }
                CanDot = false;
            }
        }
        public string DeviceName
        {
            get; set;
        }
        public bool CanDot
        {
            get; set;
        }
        public bool Visible
        {
            get; set;
        }
        public bool DataExchReadLocalVisible
        {
            get; set;
        }
        public bool DataExchWriteLocalVisible
        {
            get; set;
        }
        public DotRangeInfo DotRange { get => dotRange; }
        public Type Type
        {
            get; set;
        }
        public InputBase InputBase
        {
            get; set;
        }
        public ulong DeviceStart
        {
            get
            {
                // Only the first segment's DeviceStart is used anywhere in this class. An empty
                // AddressInfoList, which the XML constructor yields when there is no Address-
                // child, makes this throw ArgumentOutOfRangeException.
                return AddressInfoList[0].DeviceStart;
            }
        }
        public ulong DeviceEnd
        {
            get
            {
                // The result is the first start plus every segment length in units (dot lengths
                // divided by 16, truncating), minus one. Example: start 0 with dot segments of 160
                // and 320 dots gives 0 + 10 + 20 − 1 = 29.
                ulong totalDeviceLength = AddressInfoList[0].DeviceStart;
                foreach (var addressInfo in AddressInfoList)
                {
                    ulong addrLen = CanDot ? addressInfo.AddressLength / (ulong)DotRange.Length : addressInfo.AddressLength;
                    totalDeviceLength += addrLen;
                }
                return totalDeviceLength - 1;
            }
        }
        public List<AddressInfo> AddressInfoList
        {
            get; set;
        }


        public class DotRangeInfo
        {
            public int LowerBound
            {
                get; set;
            }
            public int UpperBound
            {
                get; set;
            }
            /// <summary>
            /// Counts both bounds, so 0..15 gives 16.
            /// </summary>
            public int Length { get => UpperBound - LowerBound + 1; }
        }

        /// <summary>
        /// One contiguous segment: AddressLength user numbers (dots on dot devices) map one to one
        /// onto memory starting at HexMemoryStart.
        /// </summary>
        public class AddressInfo
        {
            public ulong HexMemoryStart
            {
                get; set;
            }
            public ulong DeviceStart
            {
                get; set;
            }
            public ulong AddressLength
            {
                get; set;
            }
            public RegisterDataModel.DataModel DataModel
            {
                get; set;
            }
            public AddressInfo(XElement addressElem)
            {
                // AddressInfo
                var userRange_str = addressElem?.Attribute("UserRange")?.Value?.Trim();
                // The AH-prefixed attributes take priority; HexAddr and AddrLen are read only when
                // those are missing or empty. The "0x" prefix is removed before hex parsing.
                var hexAddr_str = addressElem?.Attribute("AHAddr")?.Value?.Replace("0x", "")?.Trim();
                var addrLen_str = addressElem?.Attribute("AHAddrLen")?.Value?.Trim();
                if (string.IsNullOrEmpty(hexAddr_str))
                {
                    hexAddr_str = addressElem?.Attribute("HexAddr")?.Value?.Replace("0x", "")?.Trim();
                }

                if (string.IsNullOrEmpty(addrLen_str))
                {
                    addrLen_str = addressElem?.Attribute("AddrLen")?.Value?.Trim();
                }

                // All three values must parse, or DeviceStart, HexMemoryStart and AddressLength
                // all stay 0. UserRange and the length are decimal, and the address is hexadecimal
                // under the invariant culture.
                if (ulong.TryParse(userRange_str, out ulong tmpUserRange) &&
                    ulong.TryParse(hexAddr_str, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out ulong tmpHexAddr) &&
                    ulong.TryParse(addrLen_str, out ulong tmpAddrLen))
                {
                    DeviceStart = tmpUserRange;
                    HexMemoryStart = tmpHexAddr;
                    AddressLength = tmpAddrLen;
                }

                // DataModel
                var accessCode = addressElem?.Attribute("DecAddr1")?.Value?.Trim();
                // DecAddr1 packs the access code in its first character and the begin address in
                // the rest, and DecAddr2 also drops its first character. Example: "400001" and
                // "409999" give code 4 with addresses 1 and 9999.
                accessCode = string.IsNullOrEmpty(accessCode) ? accessCode : accessCode.Substring(0, 1);
                var addr1 = addressElem?.Attribute("DecAddr1")?.Value?.Trim();
                addr1 = string.IsNullOrEmpty(addr1) ? addr1 : addr1.Substring(1, addr1.Length - 1);
                var addr2 = addressElem?.Attribute("DecAddr2")?.Value?.Trim();
                addr2 = string.IsNullOrEmpty(addr2) ? addr2 : addr2.Substring(1, addr2.Length - 1);
                // If any part fails to parse, DataModel keeps the struct default, whose AccessCode
                // is COILS (0) and whose hex strings are null.
                if (int.TryParse(accessCode, out int access)
                        && int.TryParse(addr1, out int decAddr1)
                        && int.TryParse(addr2, out int decAddr2))
                {
                    DataModel = RegisterDataModel.SetDataModelByAccessCode(access, decAddr1, decAddr2);
                }
            }
        }
        /// <summary>
        /// Get register name.
        /// </summary>
        public string GetRegister()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Builds the name plus DeviceStart in decimal, adding ".0" on dot devices because
            // LowerBound is 0. Example: D with start 100 gives "D100.0". Unlike
            // ConvertToUserAddress, this does not apply InputBase.
            if (CanDot)
            {
                stringBuilder.Append(DeviceName).Append(DeviceStart.ToString()).Append(".").Append(DotRange.LowerBound.ToString());
            }
            else
            {
                stringBuilder.Append(DeviceName).Append(DeviceStart.ToString());
            }
            return stringBuilder.ToString();
        }
        /// <summary>
        /// Convert Register to HexMemoryAddress.
        /// </summary>
        public static bool ConvertToHexMemAddress(RegisterUnit registerUnit, string address, out ulong hexMemAddress)
        {
            var success = false;
            hexMemAddress = 0ul;
            // address is the number part only, without the device name. The method returns false
            // with hexMemAddress 0 for a null unit, empty text, a dot out of range, or an address
            // outside every segment.
            if (registerUnit == null || string.IsNullOrEmpty(address))
            {
                return success;
            }
            bool isDotAvailable = registerUnit.CanDot;
            var baseInt = (int)registerUnit.InputBase;
            ulong userRange;
            if (isDotAvailable)
            {
                // For "12.5", the first pattern strips ".5" and the second strips "12.", leaving
                // 12 and 5. Non-numeric parts make Convert.ToInt32 throw.
                var firstValue = Regex.Replace(address, @"\.[0-9]*$", "");
                var secondValue = Regex.Replace(address, @"^[0-9]*\.", "");
                var firstValueInt = Convert.ToInt32(firstValue);
                var secondValueInt = Convert.ToInt32(secondValue);
                if (secondValueInt < registerUnit.DotRange.LowerBound || secondValueInt > registerUnit.DotRange.UpperBound)
                {
                    return success;
                }

                // Dots are counted across units: 12 × 16 + 5 = 197.
                userRange = Convert.ToUInt64((Convert.ToInt32(firstValueInt) * registerUnit.DotRange.Length) + Convert.ToInt32(secondValueInt));
            }
            else
            {
                // The text is read in the device's base, so "12" on an OCTAL device is 10.
                // Convert.ToUInt64 throws for a base other than 2, 8, 10 or 16, and for digits
                // that are invalid in that base.
                userRange = Convert.ToUInt64(address, baseInt);
            }
            // The segments cover consecutive user ranges. Each segment's range begins where the
            // one before it ends, and the first begins at DeviceStart (counted in dots for dot devices).
            var devRangeBegin = isDotAvailable ? registerUnit.DeviceStart * Convert.ToUInt64(registerUnit.DotRange.Length) : registerUnit.DeviceStart;
            var devRangeEnd = registerUnit.DeviceStart;
            foreach (var addressInfo in registerUnit.AddressInfoList)
            {
                // Example, non-dot: with DeviceStart 0 and two segments of length 100 at 0x1000
                // and 0x2000, address 150 misses 0..99, then falls in 100..199 at offset 50,
                // giving 0x2032.
                devRangeEnd = devRangeBegin + addressInfo.AddressLength - 1;
                if (userRange >= devRangeBegin && userRange <= devRangeEnd)
                {
                    ulong offset = userRange - devRangeBegin;
                    hexMemAddress = addressInfo.HexMemoryStart + offset;
                    success = true;
                    break;
                }
                // Advancing by the segment length makes the next segment start right after this
                // one in user numbering.
                devRangeBegin += addressInfo.AddressLength;
            }
            return success;
        }
        /// <summary>
        /// Convert HexMemoryAddress to Register.
        /// </summary>
        public static bool ConvertToUserAddress(List<RegisterUnit> registerList, ulong hexMemAddress, out string address)
        {
            var success = false;
            address = string.Empty;
            // Registers are tried in list order, and the first one whose segment holds the memory
            // address wins. The method returns false with an empty string when none matches or the
            // list is null.
            if (registerList == null)
            {
                return success;
            }
            foreach (var r in registerList)
            {
                // A segment holds the address when HexMemoryStart ≤ address ≤ HexMemoryStart +
                // AddressLength − 1; Find returns the first such segment.
                var info = r.AddressInfoList.Find(addrInfo => ((addrInfo.HexMemoryStart <= hexMemAddress) &&
                                                               (!(hexMemAddress > (addrInfo.HexMemoryStart + addrInfo.AddressLength - 1)))));
                if (info != null)
                {
                    var deviceName = r.DeviceName;
                    var addrSec = r.AddressInfoList.IndexOf(info);
                    if (r.CanDot)
                    {
                        // Inverse of ConvertToHexMemAddress: each earlier segment adds its length
                        // in units (dots / 16), then the offset splits into a unit and a dot.
                        // Example: start 0, with segments of 160 dots at 0x0 and 320 dots at
                        // 0x100. Address 0x105 is offset 5 in the second segment, giving unit 10
                        // and dot 5, written D10.5 for a device named D. That maps back to 0x105.
                        ulong userRange = r.AddressInfoList[0].DeviceStart;
                        for (var j = 0; j <= addrSec; j++)
                        {
                            if (j == addrSec)
                            {
                                var hexMemOffset = hexMemAddress - r.AddressInfoList[j].HexMemoryStart;
                                userRange += hexMemOffset / Convert.ToUInt64(r.DotRange.Length);
                                var dot = hexMemOffset % Convert.ToUInt64(r.DotRange.Length);
                                success = true;
                                address = $"{deviceName}{userRange.ToString()}.{dot.ToString()}";
                                return success;
                            }
                            userRange += r.AddressInfoList[j].AddressLength / Convert.ToUInt64(r.DotRange.Length);
                        }
                    }
                    else
                    {
                        // The user number is the sum of all earlier segments' lengths plus the
                        // offset, written in the device's number base (decimal when that base is not octal or hexadecimal).
                        ulong userRange = r.AddressInfoList[0].DeviceStart;
                        // Example: an OCTAL device named X with one segment at 0x500 starting at
                        // 0. Address 0x50A is offset 10 and is written X12, which
                        // ConvertToHexMemAddress reads back as 0x50A.
                        for (var j = 0; j <= addrSec; j++)
                        {
                            if (j == addrSec)
                            {
                                var hexMemOffset = hexMemAddress - r.AddressInfoList[j].HexMemoryStart;
                                userRange += hexMemOffset;
                                success = true;
                                address = $"{deviceName}{(r.InputBase == InputBase.OCTAL || r.InputBase == InputBase.HEXADECIMAL ? Convert.ToString((long)userRange, (int)r.InputBase).ToUpperInvariant() : userRange.ToString())}";
                                return success;
                            }

                            userRange += r.AddressInfoList[j].AddressLength;
                        }
                    }
                }
            }
            return success;
        }
    }
}
