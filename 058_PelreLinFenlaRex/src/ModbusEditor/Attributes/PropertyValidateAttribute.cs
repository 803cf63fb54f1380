/*
 * Tags a method with the name of a property, given to the constructor and read through
 * PropertyName.
 */
using System;

namespace PelreLin.FenlaRex.ModbusEditor.Attributes
{
    [AttributeUsage(AttributeTargets.Method)]
    internal class PropertyValidateAttribute : Attribute
    {
        public PropertyValidateAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }
    }
}
