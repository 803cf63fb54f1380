// Written for this build: the AS-Interface plug-in's own reader/writer of a parameter set by parameter id (not shipped).
using System;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorASInterface.Util
{
    /// <summary>Reads and writes the values of a parameter set's parameters by id (a missing parameter reads as its default).</summary>
    internal class ParameterSetAdapter
    {
        readonly IParameterSet2 _set;

        public ParameterSetAdapter(IParameterSet2 set)
        {
            _set = set;
        }

        IParameter Find(long id)
        {
            return _set != null && _set.Contains(id) ? _set.GetParameter(id) : null;
        }

        /// <summary>A parameter's value as read (Exists: whether the set has the parameter).</summary>
        internal class ParameterValue
        {
            internal ParameterValue(IParameter parameter)
            {
                Parameter = parameter as IDataElement2;
                Exists = parameter != null;
                Value = parameter == null ? null : parameter.Value;
            }

            public bool Exists { get; }

            public IDataElement2 Parameter { get; }

            /// <summary>The value text (null when the parameter is missing).</summary>
            public string Value { get; }

            public string StringValue { get { return Value == null ? string.Empty : Value.Trim('\'', '"'); } }

            /// <summary>TRUE/true/1 (IEC and plain spellings); false when missing.</summary>
            public bool BooleanValue
            {
                get
                {
                    if (Value == null)
                        return false;
                    string st = Value.Trim();
                    return st.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || st == "1";
                }
            }
        }

        /// <summary>A numeric parameter's value (and its range when it is range-typed).</summary>
        internal class NumberValue<T> : ParameterValue where T : struct, IConvertible
        {
            internal NumberValue(IParameter parameter)
                : base(parameter)
            {
                NumericValue = Parse(Value);
                if (Parameter != null && Parameter.IsRangeType)
                {
                    Minimum = Parse(Parameter.MinValue);
                    Maximum = Parse(Parameter.MaxValue);
                }
            }

            /// <summary>The value (default(T) when missing or not a number). IEC literals "16#..", "T#" prefixes are read.</summary>
            public T NumericValue { get; }

            public T Minimum { get; }

            public T Maximum { get; }

            static T Parse(string st)
            {
                if (string.IsNullOrEmpty(st))
                    return default(T);
                st = st.Trim();
                int iHash = st.IndexOf('#');
                int nBase = 10;
                if (iHash > 0)
                {
                    int.TryParse(st.Substring(0, iHash), NumberStyles.None, CultureInfo.InvariantCulture, out nBase);
                    st = st.Substring(iHash + 1);
                    int iSecond = st.IndexOf('#');
                    if (iSecond >= 0)
                        st = st.Substring(iSecond + 1);
                }
                try
                {
                    long l = nBase == 10 ? long.Parse(st.Replace("_", ""), CultureInfo.InvariantCulture) : Convert.ToInt64(st.Replace("_", ""), nBase);
                    return (T)Convert.ChangeType(l, typeof(T), CultureInfo.InvariantCulture);
                }
                catch (FormatException) { return default(T); }
                catch (OverflowException) { return default(T); }
                catch (ArgumentException) { return default(T); }
            }
        }

        public ParameterValue ReadBool(long id)
        {
            return new ParameterValue(Find(id));
        }

        public ParameterValue ReadString(long id)
        {
            return new ParameterValue(Find(id));
        }

        public NumberValue<T> ReadNumber<T>(long id) where T : struct, IConvertible
        {
            return new NumberValue<T>(Find(id));
        }

        public NumberValue<T> ReadRange<T>(long id) where T : struct, IConvertible
        {
            return new NumberValue<T>(Find(id));
        }

        /// <summary>Writes TRUE/FALSE into the parameter (nothing when the set lacks it).</summary>
        public void Write(long id, bool bValue)
        {
            Write(id, bValue ? "TRUE" : "FALSE");
        }

        /// <summary>Writes the value text into the parameter (nothing when the set lacks it).</summary>
        public void Write(long id, string stValue)
        {
            IParameter parameter = Find(id);
            if (parameter != null)
                parameter.Value = stValue;
        }
    }
}
