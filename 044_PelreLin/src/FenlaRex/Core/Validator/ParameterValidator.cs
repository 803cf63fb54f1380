/*
 * Provides the shared read step and the range check behind the parameter validators.
 * ParameterValidator stores which connector, parameter and component path to read, and GetValue
 * fetches the value as text through DataElementHelper. RangeParameterValidator<T> parses that
 * text, plus the stored Max and Min, with a TryParse that each subclass supplies for its numeric
 * type. It rejects values outside the inclusive bounds. The subclasses differ only in the type
 * they parse, and some add a constructor that fills the bounds with the type's full range.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface.Validator;
using PelreLin.FenlaRex.Core.Resources;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.Core.Validator
{
    internal abstract class ParameterValidator : IParameterValidator
    {
        /// <summary>
        /// Null means no connector. ValidationTarget.ConnectorId turns its -1 default into null.
        /// </summary>
        protected readonly int? ConnId;
        protected readonly long ParamId;
        protected readonly string ComponentPath;

        protected ParameterValidator(int? connId, long paramId, string componentPath)
        {
            ConnId = connId;
            ParamId = paramId;
            ComponentPath = componentPath;
        }
        public abstract bool Validate(IDeviceObject devObj, out string errMsg);

        /// <summary>
        /// Returns false when the helper cannot read the value. Each Validate in these files then
        /// reports success, so an unreadable parameter is never flagged.
        /// </summary>
        protected virtual bool GetValue(IDeviceObject devObj, out string strValue)
        {
            strValue = string.Empty;
            if(!DataElementHelper.Instance.GetValue(devObj, ConnId, ParamId, ComponentPath, out strValue))
                return false;

            return true;
        }
    }

    internal abstract class RangeParameterValidator<T> : ParameterValidator where T: IComparable
    {
        /// <summary>
        /// Bounds are kept as text and parsed again each time MaxValue or MinValue is read.
        /// </summary>
        protected readonly string Max;
        protected readonly string Min;

        protected RangeParameterValidator(int? connId, long paramId, string componentPath, string max, string min) : base(connId, paramId, componentPath)
        {
            Max = max;
            Min = min;
        }

        protected RangeParameterValidator(IDeviceObject devObj, int? connId, long paramId, string componentPath) : base(connId, paramId, componentPath)
        {
            
        }

        public override bool Validate(IDeviceObject devObj, out string errMsg)
        {
            errMsg = null;
            // An unreadable value passes. Text that does not parse as T fails with a conversion
            // message, before any bound is checked.
            if (!GetValue(devObj, out var strValue))
                return true;

            if (!TryParse(strValue, out var tValue))
            {
                errMsg = string.Format(Resource.PARAM_VALIDATION_ERR_FAIL_TO_CONVERT, strValue, typeof(T).ToString());
                return false;
            }

            // Bounds are inclusive: with Min "0" and Max "100", 100 passes and 101 fails. The
            // message shows Min and Max as stored text, not as parsed values.
            if (tValue.CompareTo(MaxValue) > 0 || tValue.CompareTo(MinValue) < 0)
            {
                errMsg = string.Format(Resource.PARAM_VAIDATION_ERR_OUT_RANGE, strValue, Min, Max);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Null or unparsable bound text gives default(T), which is 0 for every numeric T here. For
        /// example, Max null with Min "-5" accepts only -5 through 0.
        /// </summary>
        protected T MaxValue
        {
            get
            {
                if (!TryParse(Max, out var tValue))
                    return default(T);

                return tValue;
            }
        }

        protected T MinValue
        {
            get
            {
                if (!TryParse(Min, out var tValue))
                    return default(T);

                return tValue;
            }
        }

        protected abstract bool TryParse(string strValue, out T tValue);
    }

    /// <summary>
    /// Used for BYTE and USINT. Text outside 0 to 255 fails Byte.TryParse, so it is reported as a
    /// conversion error and not as out of range.
    /// </summary>
    internal class ByteParameterValidator : RangeParameterValidator<Byte>
    {
        public ByteParameterValidator(int? connId, long paramId, string componentPath, string max, string min): base(connId, paramId, componentPath, max, min)
        {
        }

        protected override bool TryParse(string strValue, out byte tValue)
        {
            return Byte.TryParse(strValue, out tValue);
        }
    }

    /// <summary>
    /// SByte covers -128 to 127, and text beyond that is a conversion error.
    /// </summary>
    internal class SIntParameterValidator : RangeParameterValidator<SByte>
    {
        public SIntParameterValidator(int? connId, long paramId, string componentPath, string max, string min) : base(connId, paramId, componentPath, max, min)
        {
        }

        protected override bool TryParse(string strValue, out sbyte tValue)
        {
            return SByte.TryParse(strValue, out tValue);
        }
    }

    /// <summary>
    /// Shared by WORD and UINT, which parse as 0 to 65535.
    /// </summary>
    internal class UIntParameterValidator : RangeParameterValidator<UInt16>
    {
        public UIntParameterValidator(int? connId, long paramId, string componentPath, string max, string min) : base(connId, paramId, componentPath, max, min)
        {
        }

        protected override bool TryParse(string strValue, out ushort tValue)
        {
            return UInt16.TryParse(strValue, out tValue);
        }
    }

    /// <summary>
    /// Used for INT, parsing as -32768 to 32767.
    /// </summary>
    internal class IntParameterValidator : RangeParameterValidator<Int16>
    {
        public IntParameterValidator(int? connId, long paramId, string componentPath, string max, string min) : base(connId, paramId, componentPath, max, min)
        {
        }

        protected override bool TryParse(string strValue, out short tValue)
        {
            return Int16.TryParse(strValue, out tValue);
        }
    }

    internal class DIntParameterValidator : RangeParameterValidator<Int32>
    {
        public DIntParameterValidator(int? connId, long paramId, string componentPath, string max, string min) : base(connId, paramId, componentPath, max, min)
        {
        }

        /// <summary>
        /// Sets the bounds to the whole Int32 range, so a value fails only when it does not parse
        /// as Int32.
        /// </summary>
        public DIntParameterValidator(IDeviceObject devObj, int? connId, long paramId, string componentPath)
            : base(connId, paramId, componentPath, Int32.MaxValue.ToString(), Int32.MinValue.ToString())
        {
        }

        protected override bool TryParse(string strValue, out int tValue)
        {
            return Int32.TryParse(strValue, out tValue);
        }
    }

    internal class UDIntParameterValidator : RangeParameterValidator<UInt32>
    {
        public UDIntParameterValidator(int? connId, long paramId, string componentPath, string max, string min) : base(connId, paramId, componentPath, max, min)
        {
        }

        /// <summary>
        /// Full UInt32 bounds, so only text that is negative, too large or non-numeric fails.
        /// </summary>
        public UDIntParameterValidator(IDeviceObject devObj, int? connId, long paramId, string componentPath)
            : base(connId, paramId, componentPath, UInt32.MaxValue.ToString(), UInt32.MinValue.ToString())
        {
        }

        protected override bool TryParse(string strValue, out uint tValue)
        {
            return UInt32.TryParse(strValue, out tValue);
        }
    }

    internal class ULINTParameterValidator : RangeParameterValidator<UInt64>
    {
        public ULINTParameterValidator(int? connId, long paramId, string componentPath, string max, string min) : base(connId, paramId, componentPath, max, min)
        {
        }

        /// <summary>
        /// Full UInt64 bounds, so only parsing can fail.
        /// </summary>
        public ULINTParameterValidator(IDeviceObject devObj, int? connId, long paramId, string componentPath)
            : base(connId, paramId, componentPath, UInt64.MaxValue.ToString(), UInt64.MinValue.ToString())
        {
        }

        protected override bool TryParse(string strValue, out ulong tValue)
        {
            return UInt64.TryParse(strValue, out tValue);
        }
    }

    internal class LINTParameterValidator : RangeParameterValidator<Int64>
    {
        public LINTParameterValidator(int? connId, long paramId, string componentPath, string max, string min) : base(connId, paramId, componentPath, max, min)
        {
        }

        /// <summary>
        /// Full Int64 bounds, so only parsing can fail.
        /// </summary>
        public LINTParameterValidator(IDeviceObject devObj, int? connId, long paramId, string componentPath)
            : base(connId, paramId, componentPath, Int64.MaxValue.ToString(), Int64.MinValue.ToString())
        {
        }

        protected override bool TryParse(string strValue, out long tValue)
        {
            return Int64.TryParse(strValue, out tValue);
        }
    }

    internal class RealParameterValidator : RangeParameterValidator<Single>
    {
        public RealParameterValidator(int? connId, long paramId, string componentPath, string max, string min) : base(connId, paramId, componentPath, max, min)
        {
        }

        public RealParameterValidator(IDeviceObject devObj, int? connId, long paramId, string componentPath)
            : base(connId, paramId, componentPath, Single.MaxValue.ToString(), Single.MinValue.ToString())
        {
        }

        /// <summary>
        /// Single.TryParse uses the current culture, so device text and stored bounds must use its
        /// decimal separator.
        /// </summary>
        protected override bool TryParse(string strValue, out float tValue)
        {
            return Single.TryParse(strValue, out tValue);
        }
    }

    internal class LRealParameterValidator : RangeParameterValidator<Double>
    {
        public LRealParameterValidator(int? connId, long paramId, string componentPath, string max, string min) : base(connId, paramId, componentPath, max, min)
        {
        }

        /// <summary>
        /// The "R" format asks for text that parses back to the same double, so the stored bounds
        /// return the exact extremes.
        /// </summary>
        public LRealParameterValidator(IDeviceObject devObj, int? connId, long paramId, string componentPath)
            : base(connId, paramId, componentPath, Double.MaxValue.ToString("R"), Double.MinValue.ToString("R"))
        {
        }

        /// <summary>
        /// Parsed with the current culture, like the REAL validator.
        /// </summary>
        protected override bool TryParse(string strValue, out double tValue)
        {
            return Double.TryParse(strValue, out tValue);
        }
    }
}
