// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (its property-grid helper: a text row, free or chosen from a list).
using System;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
    public class StringCustomProperty : CustomProperty
    {
        public StringCustomProperty(uint key, string name, string description, string category, string value)
            : base(key, name, description, category, value)
        {
        }

        public override Type ValueType
        {
            get { return typeof(string); }
        }

        /// <summary>The texts offered in a drop-down list (null: free text).</summary>
        public string[] DropDownValues { get; private set; }

        /// <summary>True when a text outside the list is accepted too.</summary>
        public bool DropDownEditable { get; private set; }

        /// <summary>True when the text is edited in a multi-line editor.</summary>
        public bool MultLineEditor { get; set; }

        public void SetDropDownStyle(string[] values, bool bEditable)
        {
            DropDownValues = values;
            DropDownEditable = bEditable;
        }

        /// <summary>A text of a fixed list must be one of the list (or empty, for "no common value").</summary>
        protected override object Accept(object value)
        {
            string text = value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            if (DropDownValues != null && !DropDownEditable && !string.IsNullOrEmpty(text) && Array.IndexOf(DropDownValues, text) < 0)
                throw new ArgumentException(string.Format(Strings.ValueNotAccepted, text));
            return text;
        }
    }
}
