// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (its property-grid helper: a row as a grid property).
using System;
using System.ComponentModel;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
    public class CustomPropertyDescriptor : PropertyDescriptor
    {
        public CustomPropertyDescriptor(CustomProperty property)
            : base(property.Name ?? property.Key.ToString(), new Attribute[] { new CategoryAttribute(property.Category), new DescriptionAttribute(property.Description) })
        {
            Property = property;
        }

        public CustomProperty Property { get; }

        public override Type ComponentType
        {
            get { return typeof(PropertyContainer); }
        }

        public override bool IsReadOnly
        {
            get { return Property.IsReadOnly || (Property.Container != null && Property.Container.ShownReadOnly); }
        }

        public override Type PropertyType
        {
            get { return Property.ValueType; }
        }

        /// <summary>A row with a fixed list of texts offers them as the standard values.</summary>
        public override TypeConverter Converter
        {
            get
            {
                var stringProperty = Property as StringCustomProperty;
                return stringProperty?.DropDownValues != null ? new ListConverter(stringProperty) : base.Converter;
            }
        }

        public override bool CanResetValue(object component) { return false; }
        public override object GetValue(object component) { return Property.Value; }
        public override void ResetValue(object component) { }
        public override void SetValue(object component, object value) { Property.Value = value; }
        public override bool ShouldSerializeValue(object component) { return false; }

        class ListConverter : StringConverter
        {
            readonly StringCustomProperty _property;

            internal ListConverter(StringCustomProperty property)
            {
                _property = property;
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) { return !_property.DropDownEditable; }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) { return new StandardValuesCollection(_property.DropDownValues.ToArray()); }
        }
    }
}
