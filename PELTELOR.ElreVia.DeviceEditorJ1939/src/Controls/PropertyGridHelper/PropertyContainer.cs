// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (its property-grid helper: the rows an object shows in a grid).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
    /// <summary>
    /// The rows of a property grid by their keys, in the order they were added. Given to a grid as its selected object, it
    /// describes its visible rows as the grid's properties.
    /// </summary>
    public class PropertyContainer : Dictionary<uint, CustomProperty>, ICustomTypeDescriptor
    {
        public event PropertyValueChangedHandler PropertyValueChanged;

        /// <summary>True while a read-only grid shows the rows: none can be changed through the grid.</summary>
        internal bool ShownReadOnly { get; set; }

        public void Add(CustomProperty property)
        {
            property.Container = this;
            Add(property.Key, property);
        }

        internal void OnPropertyValueChanged(CustomProperty property)
        {
            PropertyValueChanged?.Invoke(this, new PropertyValueChangedEventArgs(property));
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return new PropertyDescriptorCollection(Values.Where(p => p.IsVisible).Select(p => (PropertyDescriptor)new CustomPropertyDescriptor(p)).ToArray());
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
        public PropertyDescriptor GetDefaultProperty() { return null; }
        public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
        public EventDescriptorCollection GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
        public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(this, true); }
    }
}
