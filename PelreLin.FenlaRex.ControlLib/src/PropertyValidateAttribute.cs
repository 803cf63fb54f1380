// Missing vendor code (PelreLin.FenlaRex.ControlLib), written for part 042: marks a validator method of a view model property.
using System;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// Put on a public method that validates the named property: it takes the new value and returns an
    /// error message, or an empty string when the value is valid.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class PropertyValidateAttribute : Attribute
    {
        public PropertyValidateAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }
    }
}
