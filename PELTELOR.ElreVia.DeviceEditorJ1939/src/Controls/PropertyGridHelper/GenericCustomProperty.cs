// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (its property-grid helper: a row of a given value type, optionally within a range).
using System;
using System.ComponentModel;
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
    /// <summary>Checks a new value of a row beyond its range; false refuses it.</summary>
    public delegate bool CheckRangeDelegate(object value);

    public class GenericCustomProperty : CustomProperty
    {
        private readonly Type _type;
        private decimal? _min;
        private decimal? _max;

        public GenericCustomProperty(uint key, string name, string description, string category, object value, Type type)
            : base(key, name, description, category, value)
        {
            _type = type;
        }

        public override Type ValueType
        {
            get { return _type; }
        }

        /// <summary>A further check of a new value (e.g. a number that must keep a kind).</summary>
        public CheckRangeDelegate CheckRangeDelegate { get; set; }

        public void SetRange(decimal min, decimal max)
        {
            _min = min;
            _max = max;
        }

        /// <summary>
        /// The value converted to the row's type (a text as a number of the type, "16#"/"0x" as hexadecimal), inside the
        /// range and accepted by the further check; otherwise an <see cref="ArgumentException"/>.
        /// </summary>
        protected override object Accept(object value)
        {
            object converted = Convert(value);
            if ((_min.HasValue || _max.HasValue) && converted != null)
            {
                decimal d = System.Convert.ToDecimal(converted, CultureInfo.InvariantCulture);
                if ((_min.HasValue && d < _min.Value) || (_max.HasValue && d > _max.Value))
                    throw new ArgumentOutOfRangeException(nameof(value), converted, string.Format(Strings.ValueOutOfRange, _min, _max));
            }
            if (CheckRangeDelegate != null && !CheckRangeDelegate(converted))
                throw new ArgumentException(string.Format(Strings.ValueNotAccepted, converted));
            return converted;
        }

        private object Convert(object value)
        {
            if (value == null || _type.IsInstanceOfType(value))
                return value;
            string text = value as string;
            if (text != null)
            {
                text = text.Trim();
                if (text.StartsWith("16#", StringComparison.OrdinalIgnoreCase) || text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                    return System.Convert.ChangeType(ulong.Parse(text.Substring(text[0] == '1' ? 3 : 2).Replace("_", ""), NumberStyles.HexNumber, CultureInfo.InvariantCulture), _type, CultureInfo.InvariantCulture);
                return TypeDescriptor.GetConverter(_type).ConvertFromInvariantString(text);
            }
            return System.Convert.ChangeType(value, _type, CultureInfo.InvariantCulture);
        }
    }
}
