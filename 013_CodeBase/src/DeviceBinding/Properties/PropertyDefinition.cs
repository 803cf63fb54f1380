/*
 * Pairs a property name with its description and uses the name as the string form.
 */
using NetExtensions;

namespace CodeBase.DeviceBinding.Properties
{
    internal class PropertyDefinition
    {
        internal PropertyDefinition(string propertyName, PropertyDescription description)
        {
            // Null, empty or whitespace-only names are rejected, while a null description is
            // accepted.
            Contracts.RequireArgNotNullOrWhiteSpace(propertyName, nameof(propertyName));

            PropertyName = propertyName;
            Description = description;
        }

        public string PropertyName { get; }

        public PropertyDescription Description { get; }

        public override string ToString()
        {
            return PropertyName;
        }
    }
}
