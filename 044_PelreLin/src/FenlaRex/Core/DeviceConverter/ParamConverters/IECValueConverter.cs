using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.Interfaces;
using System;
using System.Linq;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters
{
    /// <summary>
    /// IEC value to plc runtime value converter.
    /// </summary>
    public class IECValueConverter : IIECValueConverter
    {
        /// <summary>
        /// Convert iec value to plc runtime value object.
        /// </summary>
        /// <param name="value">The iec value string.</param>
        /// <param name="typeClass">The type of the plc value object.</param>
        /// <returns>The converted plc runtime value.</returns>
        public object ConvertFromIECValue(string value, TypeClass typeClass)
        {
            // obj stays null if neither parse runs or succeeds; ConvertNumericValue then passes
            // null to Convert, which yields zero for numeric targets rather than failing.
            object obj = null;
            IConverterFromIEC converterFromIEC = GetConverterFromIEC();

            TypeClass tTypeIEC = TypeClass.None;

            // Support hex-decimal prefix and suffix.
            bool bParseSuccess = true;
            try
            {
                converterFromIEC.GetInteger(value, out obj, out tTypeIEC);
            }
            catch (FormatException)
            {
                // Only FormatException is treated as "not an integer"; any other exception from
                // GetInteger propagates to the caller.
                bParseSuccess = false;
            }

            if (!bParseSuccess)
            {
                // Support scientific notation value
                if ((typeClass == TypeClass.Real) || (typeClass == TypeClass.LReal))
                {
                    // Real parsing is attempted only for Real or LReal targets; a non-integer
                    // string for an integer type leaves obj null and tTypeIEC None.
                    converterFromIEC.GetReal(value, out obj, out tTypeIEC);
                }
            }

            // 如果转出来的类型和设备类型相同则直接返回对象
            if (tTypeIEC == typeClass)
            {
                return obj;
            }

            // 如果类型不相同则做一个基本类型转换.
            return ConvertNumericValue(obj, typeClass);
        }

        /// <summary>
        /// 将基本类型转换为目标类型的数值.
        /// </summary>
        /// <param name="objValue"></param>
        /// <param name="typeClass"></param>
        /// <returns></returns>
        public object ConvertNumericValue(object objValue, TypeClass typeClass)
        {
            switch (typeClass)
            {
                case TypeClass.Byte:
                case TypeClass.USInt:
                    // Convert.ToByte and the other narrowing calls throw OverflowException when
                    // the parsed value is out of range, e.g. 300 for Byte or -1 for UInt.
                    return Convert.ToByte(objValue);

                case TypeClass.Word:
                case TypeClass.UInt:
                    return Convert.ToUInt16(objValue);

                case TypeClass.DWord:
                case TypeClass.UDInt:
                    return Convert.ToUInt32(objValue);

                case TypeClass.LWord:
                case TypeClass.ULInt:
                    return Convert.ToUInt64(objValue);

                case TypeClass.SInt:
                    return Convert.ToSByte(objValue);

                case TypeClass.Int:
                    return Convert.ToInt16(objValue);

                case TypeClass.DInt:
                    return Convert.ToInt32(objValue);

                case TypeClass.LInt:
                    return Convert.ToInt64(objValue);

                case TypeClass.Real:
                case TypeClass.LReal:
                    // Real is returned as double, not float, so callers expecting a
                    // single-precision value must narrow it themselves.
                    return Convert.ToDouble(objValue);
                default:
                    break;
            }

            // Types not listed, such as strings or time types, are returned unchanged.
            return objValue;
        }

        /// <summary>
        /// Gets the converter from iec.
        /// </summary>
        /// <returns>The converter.</returns>
        public virtual IConverterFromIEC GetConverterFromIEC()
        {
            // Virtual so the language-model dependency can be replaced, e.g. in tests.
            return PELTELOR.ElreVia.Core.SystemInstances.LanguageModelMgr.GetConverterFromIEC();
        }
    }
}
