/*
 * Static helpers for the parameter editor that turn between text, IEC literals, typed values and
 * byte arrays, and check whether a scanned literal fits its compiled type. The conversions take
 * plain decimal or real text straight through .NET Convert and hand any other text to the
 * environment's IEC literal converter as a "TYPE#value" string. Other helpers size raw byte
 * buffers for object dictionary items and shift indices per slot, using fixed PDO index ranges.
 * They also find the drive device object behind an editor and build a row context menu. The lazily
 * created message category is state shared by DisplayMessage and ClearMessages.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ServicesHost;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.CoEParameterEditor.CoEParameters;
using PelreLin.FenlaRex.CoEParameterEditor.ESIParser;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.CoEParameterEditor
{
    public static partial class Utility
    {
        /// <summary>
        /// Indices from 0x1600 to 0x1BFF inclusive count as PDO indices in IsNotPODIIndex, which
        /// decides which per-slot increment ComputeModuleIndex applies.
        /// </summary>
        const int RX_PDO_START_INDEX = 0x1600;
        const int TX_PDO_END_INDEX = 0x1BFF;
        /// <summary>
        /// Identifies the component DisplayMessage tries to create as the message category; if
        /// creation yields null, the environment's general category is used instead.
        /// </summary>
        private static Guid IMPORT_CATEGORY_GUID = new Guid("{7AADE813-943E-4C9A-B7AA-A2B6B0DC3B51}");
        /// <summary>
        /// Created on the first DisplayMessage call and reused after that, so ClearMessages does
        /// nothing until DisplayMessage has run at least once.
        /// </summary>
        private static IMessageCategory _msgCategory = null;

        /// <summary>
        /// Prefix that ConvertToIEC writes in front of its hex digits.
        /// </summary>
        public static readonly string IEC_HEX_PREFIX = "16#";

        public static readonly int HEX_FROM_BASE = 16;
        /// <summary>
        /// GetRawData divides an item's bit size by this to get a byte count, and
        /// CanConvert2Integer checks compiled sizes against the DWORD width.
        /// </summary>
        private const int BIT_LEN_OF_BYTE = 8;
        private const int BIT_LEN_OF_WORD = 16;
        private const int BIT_LEN_OF_DWORD = 32;
        private const int HEX_STR_LEN_OF_BYTE = 2;

        private static bool IsBOOL(string str, out bool result)
        {
            // bool.TryParse accepts only "true" or "false", in any case and with surrounding white
            // space. Text such as "1" fails here, so ConvertIECData passes it on to the IEC
            // literal converter.
            return bool.TryParse(str, out result);
        }

        private static bool IsDecimal(string str)
        {
            // Accepts only an optional sign followed by decimal digits. Typed or based text such
            // as "16#FF" fails, so ConvertIECData sends it to the literal converter.
            return Regex.IsMatch(str, "^[+-]?[0-9]+$");
        }

        private static bool IsDouble(string str)
        {
            // Matches text such as "-12", "1.5" or "3E5". "1.5E3" and "+1.0" do not match and go
            // on to the literal converter.
            return
                Regex.IsMatch(str, @"^(-?\d+)((\.|(E|e)?)?\d+)?$");
        }

        /// <summary>
        /// Build a string for the index and sub index.
        /// </summary>
        /// <param name="index">The index of index sub index.</param>
        /// <param name="subIndex">The sub index index sub index.</param>
        /// <returns>Returns the index sub index string.</returns>
        public static string BuildIndexAndSubIndex(uint index, ushort subIndex)
        {
            // Both parts are written by the IEC converter in hex display mode; the index is
            // formatted as an Int, the sub index as an SInt, and a colon joins them.
            var converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hex);
            string strIndex = converter.GetInteger(index, TypeClass.Int);
            string strSubIndex = converter.GetInteger(subIndex, TypeClass.SInt);
            return strIndex + ":" + strSubIndex;
        }

        public static string ConvertToHexString(byte[] data)
        {
            if (data == null)
            {
                return string.Empty;
            }

            // Writes two lower-case hex digits per byte in array order, so {0x0A, 0xFF} gives
            // "0aff"; a null array gives an empty string.
            StringBuilder hex = new StringBuilder(data.Length * 2);
            foreach (byte curByte in data)
            {
                hex.AppendFormat(CultureInfo.InvariantCulture, "{0:x2}", curByte);
            }
            return hex.ToString();
        }

        public static bool TryConvertHexStringToByteArray(string hex, out byte[] byData)
        {
            if (hex == null)
            {
                byData = new byte[0];
                return false;
            }
            // With an odd length, the first character alone forms the first byte. For "ABC",
            // byteStrLenDiff is 1, so "A" becomes 0x0A and "BC" becomes 0xBC. An empty string
            // gives an empty array and true.
            byData = new byte[(hex.Length + 1) / 2];
            var byteStrLenDiff = byData.Length * 2 - hex.Length;
            try
            {
                for (int i = 0, j = 0; i < hex.Length; j++)
                {
                    int byteStrLen = (i == 0 && byteStrLenDiff > 0) ? 1 : HEX_STR_LEN_OF_BYTE;
                    byData[j] = Convert.ToByte(hex.Substring(i, byteStrLen), HEX_FROM_BASE);
                    i += byteStrLen;
                }
            }
            catch (Exception)
            {
                // A non-hex character makes Convert.ToByte throw; the method then returns false,
                // and the bytes parsed before that point stay in byData.
                return false;
            }
            return true;
        }

        public static bool TryReversedHexStringToByteArray(string hex, out byte[] byData)
        {
            if (hex == null)
            {
                byData = new byte[0];
                return false;
            }
            // Pairs are read from the start, and an odd trailing character becomes the last byte
            // on its own, so "ABC" gives {0xAB, 0x0C}. Invalid hex returns false.
            byData = new byte[(hex.Length + 1) / 2];
            try
            {
                for (int i = 0, j = 0; i < hex.Length; i = i + HEX_STR_LEN_OF_BYTE, j++)
                {
                    // Only one character is left at this point, so Substring(i) takes just that
                    // character.
                    if (i >= hex.Length - 1)
                    {
                        byData[j] = Convert.ToByte(hex.Substring(i), HEX_FROM_BASE);
                    }
                    else
                    {
                        byData[j] = Convert.ToByte(hex.Substring(i, 2), HEX_FROM_BASE);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public static string ConvertToIEC(byte[] data)
        {
            if (data == null)
            {
                return string.Empty;
            }

            // Each byte is inserted at position 0, so the last array byte ends up first. {0x01,
            // 0x02} gives "16#0201", with the first byte as the lowest part of the number. PadLeft
            // keeps 0x05 as "05". A null array gives an empty string with no prefix.
            StringBuilder sb = new StringBuilder(data.Length * 2 + IEC_HEX_PREFIX.Length);
            foreach (byte v in data)
            {
                sb.Insert(0, v.ToString("x", CultureInfo.InvariantCulture).PadLeft(2, '0'));
            }
            sb.Insert(0, IEC_HEX_PREFIX);
            return sb.ToString();
        }

        public static object ConvertIEC(string dataType, string iecData)
        {
            return ConvertIEC(dataType, iecData, true);
        }

        /// <summary>
        /// The compiled type's class picks the parse. Plain decimal or real text is parsed with
        /// .NET Convert. For other text the case breaks out of the switch and the text is sent to
        /// the IEC converter as dataType + "#" + iecData, for example "UINT#16#FF". A class with no
        /// case throws NotSupportedException, which is not caught here.
        /// </summary>
        private static object ConvertIECData(string dataType, string iecData, IType compiledType, out bool isOverflow)
        {
            isOverflow = false;
            var converterFromIec = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            try
            {
                object result;
                bool rsltBoolean;
                TypeClass typeClass = compiledType.Class;

                switch (typeClass)
                {
                    case TypeClass.Bool:
                        {
                            if (IsBOOL(iecData, out rsltBoolean))
                            {
                                return rsltBoolean;
                            }
                            break;
                        }

                    case TypeClass.Byte:
                    case TypeClass.USInt:
                        {
                            if (IsDecimal(iecData))
                            {
                                return Convert.ToByte(iecData, CultureInfo.InvariantCulture);
                            }
                            break;
                        }

                    case TypeClass.Word:
                    case TypeClass.UInt:
                        {
                            if (IsDecimal(iecData))
                            {
                                return Convert.ToUInt16(iecData, CultureInfo.InvariantCulture);
                            }
                            break;
                        }

                    case TypeClass.DWord:
                    case TypeClass.UDInt:
                        {
                            if (IsDecimal(iecData))
                            {
                                return Convert.ToUInt32(iecData, CultureInfo.InvariantCulture);
                            }
                            break;
                        }

                    case TypeClass.LWord:
                    case TypeClass.ULInt:
                        {
                            if (IsDecimal(iecData))
                            {
                                return Convert.ToUInt64(iecData, CultureInfo.InvariantCulture);
                            }
                            break;
                        }

                    case TypeClass.SInt:
                        {
                            if (IsDecimal(iecData))
                            {
                                return Convert.ToSByte(iecData, CultureInfo.InvariantCulture);
                            }
                            break;
                        }

                    case TypeClass.Int:
                        {
                            if (IsDecimal(iecData))
                            {
                                return Convert.ToInt16(iecData, CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case TypeClass.DInt:
                        {
                            if (IsDecimal(iecData))
                            {
                                return Convert.ToInt32(iecData, CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case TypeClass.LInt:
                        {
                            if (IsDecimal(iecData))
                            {
                                return Convert.ToInt64(iecData, CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case TypeClass.LReal:
                        {
                            if (IsDouble(iecData))
                            {
                                return Convert.ToDouble(iecData, CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case TypeClass.Real:
                        {
                            if (IsDouble(iecData))
                            {
                                return Convert.ToSingle(iecData, CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    default:
                        throw new NotSupportedException();
                }

                var type = dataType + "#" + iecData;
                // The converter also writes the type class it found into typeClass, but only the
                // value is returned.
                converterFromIec.GetLiteralValue(type, out result, out typeClass);
                return result;
            }
            catch (FormatException fe)
            {
                // A FormatException whose message mentions "Overflow" is reported the same way as
                // an OverflowException; every other FormatException is rethrown.
                if (fe.Message.Contains("Overflow"))
                {
                    isOverflow = true;
                    return null;
                }
                throw;
            }
            catch (OverflowException)
            {
                // For example, "300" for a Byte class passes IsDecimal, but Convert.ToByte throws,
                // so the caller gets null with isOverflow set. "-1" for a Byte ends the same way.
                isOverflow = true;
                return null;
            }
        }

        public static object ConvertRawData(string dataType, byte[] rawData)
        {
            return ConvertRawData(dataType, rawData, false);
        }

        /// <summary>
        /// Gets the raw data of the odItem. If the value is an array, remember to set the parameter isArray with true.
        /// </summary>
        /// <param name="odItem">The instance of the IODItem.</param>
        /// <param name="value">The value to be converted.</param>
        /// <param name="isArray">Indicates whether the value is an array or not.</param>
        /// <returns>Returns a byte array of the converted value.</returns>
        public static byte[] GetRawData(IODItem odItem, string value, bool isArray)
        {
            // Size is in bits. A null item or a size of zero gives an empty array.
            if ((odItem == null) || (odItem.Size == 0))
            {
                return new byte[0];
            }

            var converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            // Sizes below 8 are used as the byte count itself, so a size of 1 gives 1 byte. Larger
            // sizes are divided by 8 and rounded down, so 16 gives 2 bytes and 12 gives 1 byte.
            int byteSize = (int)odItem.Size < BIT_LEN_OF_BYTE ? (int)odItem.Size : (int)odItem.Size / BIT_LEN_OF_BYTE;
            byte[] rawData = new byte[byteSize];

            if (isArray)
            {
                if (value == null)
                {
                    return new byte[0];
                }

                // Each comma-separated element fills one byte in order. Extra elements are
                // ignored, bytes with no element stay zero, and the success flag from each
                // conversion is not checked.
                var strDataSplit = value.Split(',');

                for (int i = 0; i < Math.Min(strDataSplit.Length, rawData.Length); i++)
                {
                    ConvertHelper.TryConvertToByte(converter, strDataSplit[i], out rawData[i]);
                }
            }
            else
            {
                // The converted buffer is cut to byteSize, or leaves the remaining bytes zero when
                // it is shorter.
                var tempBuffer = ConvertToRawData(odItem.DataType, value);
                for (int i = 0; i < Math.Min(byteSize, tempBuffer.Length); i++)
                {
                    rawData[i] = tempBuffer[i];
                }
            }

            return rawData;
        }

        /// <summary>
        /// Parses srcData as an LINT literal and reads the range bounds for the type's class. A
        /// value above the high bound returns the high bound; any other value returns the low
        /// bound. With a range of -128..127, "200" gives "127" and "-200" gives "-128".
        /// </summary>
        private static string Trim(IConverterFromIEC converterFromIec, IType typeDeclaration, string srcData)
        {
            object rslt;
            TypeClass type;
            converterFromIec.GetLiteralValue("LINT" + "#" + srcData, out rslt, out type);
            long lVal = Convert.ToInt64(rslt, CultureInfo.InvariantCulture);
            long lMax = (long)(APEnvironment.LanguageModelMgr.TypeInfo as ITypeInfo3).GetTypeRangeHigh(typeDeclaration.Class);
            long lMin = (APEnvironment.LanguageModelMgr.TypeInfo as ITypeInfo3).GetTypeRangeLow(typeDeclaration.Class);
            if (lVal > lMax)
            {
                return lMax.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                return lMin.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Picks a check by token kind. Integer and Real tokens go to their own checks, a Bool
        /// token is scanned but always passes, a String token is always rejected, and any other
        /// kind passes.
        /// </summary>
        private static bool CanConvert(IScanner scanner, IToken token, ICompiledType compiledType, string compiledTypeValue)
        {
            if (token.Type == TokenType.Integer)
            {
                if (!CanConvert2Integer(scanner, compiledType, token, compiledTypeValue))
                {
                    return false;
                }
            }
            else if (token.Type == TokenType.Bool)
            {
                scanner.GetBoolean(token);
            }
            else if (token.Type == TokenType.Real)
            {
                if (!CanConvert2Real(scanner, compiledType, token))
                {
                    return false;
                }
            }
            else if (token.Type == TokenType.String)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The token's offset and length are applied to compiledTypeValue, so the token must come
        /// from scanning that same string.
        /// </summary>
        private static bool CanConvert2Integer(IScanner scanner, ICompiledType compiledType, IToken token, string compiledTypeValue)
        {
            ulong ui64Value;
            PELTELOR.ElreVia.Core.LanguageModel.Operator op;
            bool bOverFlow, bError;
            scanner.GetInteger(token, out ui64Value, out bError, out op, out bOverFlow);
            // A literal is rejected only when the scanner reports overflow and the type is wider
            // than 32.
            if (bOverFlow && compiledType.Size(null) > BIT_LEN_OF_DWORD)
            {
                // A negative overflowing literal is rejected, and so is one that is not written
                // with "16#".
                if (op == PELTELOR.ElreVia.Core.LanguageModel.Operator.Negative || !compiledTypeValue.Substring(token.SourceOffset, token.Length).Contains("16#"))
                {
                    return false;
                }
                else
                {
                    APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Bin);
                    byte[] base2Buffer = BitConverter.GetBytes(ui64Value);
                    // A hex literal is kept only if every byte of the 8-byte value from position
                    // Size(null) to the end is zero.
                    for (int i = compiledType.Size(null); i < base2Buffer.Length; i++)
                    {
                        if (base2Buffer[i] != 0)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private static bool CanConvert2Real(IScanner scanner, ICompiledType compiledType, IToken token)
        {
            // Real tokens are accepted only for Real or LReal base types, so "1.5" for an integer
            // type fails before any scanning.
            if (compiledType.BaseType.Class != TypeClass.Real && compiledType.BaseType.Class != TypeClass.LReal)
            {
                return false;
            }
            double dValue;
            PELTELOR.ElreVia.Core.LanguageModel.Operator op;
            bool bOverFlow;
            scanner.GetReal(token, out dValue, out op, out bOverFlow);
            if (bOverFlow)
            {
                return false;
            }

            return true;
        }

        private static string GetCompiledTypeValueString(string dataType, string value, ICompiledType compiledType)
        {
            // Spaces are removed, and the base type's string form plus "#" is put before each
            // comma-separated element. If the base type prints as INT, "1, 2" becomes
            // "INT#1,INT#2".
            string compiledTypeValue = compiledType.BaseType?.ToString() + "#" + value.Replace(" ", "").Replace(",", "," + compiledType.BaseType?.ToString() + "#");
            if (dataType.ToUpperInvariant() == "BIT" || dataType.ToUpperInvariant() == "BOOL")
            {
                // For BIT and BOOL data, "BIT" becomes "BOOL" and every "16#" is removed, so a
                // text like "BIT#16#1" becomes "BOOL#1".
                compiledTypeValue = compiledTypeValue.Replace("BIT", "BOOL");
                compiledTypeValue = compiledTypeValue.Replace("16#", "");
            }
            return compiledTypeValue;
        }

        private static string GetDataType(string dataType)
        {
            // A null or empty name maps to LINT, names starting with "STRING(" map to STRING, and
            // names starting with "BIT" map to BYTE; every other name returns null.
            if (string.IsNullOrEmpty(dataType))
            {
                return "LINT";
            }

            if (dataType.StartsWith("STRING(", StringComparison.OrdinalIgnoreCase))
            {
                return "STRING";
            }

            if (dataType.StartsWith("BIT", StringComparison.OrdinalIgnoreCase))
            {
                return "BYTE";
            }

            return null;
        }

        private static string GetDataType(uint uiSize)
        {
            // 8 maps to BYTE; every other size, including 16, maps to WORD.
            switch (uiSize)
            {
                case 8:
                    return "BYTE";
                case 16:
                    return "WORD";
                default:
                    return "WORD";
            }
        }

        public static void AddWarningMessage(IValidationResult result, string message)
        {
            if (result != null)
            {
                // A null result is ignored. The message is created with an empty Guid.
                result.AddMessage(APEnvironment.MessageFactory.Create(Severity.Warning, message, Guid.Empty));
            }
        }

        public static void DisplayMessage(IValidationResult result)
        {
            if (result == null)
            {
                return;
            }

            // The category is resolved once and cached in the static field, which ClearMessages
            // also reads.
            if (_msgCategory == null)
            {
                _msgCategory = ComponentManager.Singleton.CreateInstance<IMessageCategory>(IMPORT_CATEGORY_GUID);

                if (_msgCategory == null)
                {
                    _msgCategory = APEnvironment.MsgCategory;
                }
            }

            // Every message in the result is added to storage on each call, whatever was added
            // before.
            foreach (IMessage message in result.Messages)
            {
                APEnvironment.MsgStorage.AddMessage(_msgCategory, message);
            }
        }

        public static void ClearMessages()
        {
            // Does nothing until DisplayMessage has resolved a category.
            if (_msgCategory != null)
            {
                APEnvironment.MsgStorage.ClearMessages(_msgCategory);
            }
        }

        internal static bool IsSameCulture(CultureInfo currentCulture, int targetLcId)
        {
            // Compares LCIDs when TextInfo is present. Otherwise it compares three-letter Windows
            // language names, and new CultureInfo throws for an LCID it does not know.
            if (currentCulture.TextInfo != null)
            {
                return currentCulture.TextInfo.LCID == targetLcId;
            }
            else
            {
                var compareTextInfo = new CultureInfo(targetLcId);
                return currentCulture.ThreeLetterWindowsLanguageName.Equals(compareTextInfo.ThreeLetterWindowsLanguageName,
                    StringComparison.OrdinalIgnoreCase);
            }
        }

        internal static bool IsCanAddedToStartupParameter(BaseConfigGridItem item)
        {
            // Only editable items outside the inclusive PDO_MIN_INDEX..PDO_MAX_INDEX range
            // qualify.
            return !item.IsReadonly && (item.ODItem.Index < Constants.PDO_MIN_INDEX || item.ODItem.Index > Constants.PDO_MAX_INDEX);
        }

        internal static UInt32 ComputeModuleIndex(uint slotIndex, uint slotIndexIncrement, uint slotPdoIncrement, uint index)
        {
            // With slotIndex 2, slotIndexIncrement 0x10 and slotPdoIncrement 1, index 0x6000
            // becomes 0x6020, while the PDO index 0x1600 becomes 0x1602.
            if (IsNotPODIIndex(index))
            {
                index += slotIndex * slotIndexIncrement;
            }
            else
            {
                index += slotIndex * slotPdoIncrement;
            }
            return index;
        }

        private static bool IsNotPODIIndex(uint index)
        {
            // True outside 0x1600..0x1BFF, both ends included.
            return (index > TX_PDO_END_INDEX) || (index < RX_PDO_START_INDEX);
        }

        public static IDeviceObject GetAssociatedDriveDeviceObject(this IConnectorEditorFrame connectorEditor)
        {
            if (connectorEditor == null)
            {
                // Throws for a null editor; otherwise passes the editor's associated device
                // object, fetched with false, to GetDriveDeviceObject.
                throw new ArgumentNullException(nameof(connectorEditor));
            }

            return GetDriveDeviceObject(connectorEditor.GetAssociatedDeviceObject(false));
        }

        public static IDeviceObject GetDriveDeviceObject(IDeviceObject devObj)
        {
            if (devObj == null)
            {
                throw new ArgumentNullException(nameof(devObj));
            }

            var isCOEModule = devObj;
            // A device whose type equals ETC_MODULE_K_BUS is swapped for its parent, found through
            // the meta object's parent GUID. Every other device is returned as it is.
            if (devObj.DeviceIdentification.Type == Constants.ETC_MODULE_K_BUS)
            {
                isCOEModule = APEnvironment.DeviceObjectHelper.GetDeviceObject(devObj.MetaObject.ParentObjectGuid);
            }

            return isCOEModule;
        }

        public static ContextMenu CreateContextMenu(DataGridRow row)
        {
            // PlacementTarget ties the menu to the row it opens for.
            ContextMenu contextMenu = new ContextMenu()
            {
                PlacementTarget = row
            };
            // Gives the menu the UI automation name "DropDown", so automation clients can find it
            // by that name.
            contextMenu.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, "DropDown");
            return contextMenu;
        }
    }
}
