// Written for this build: part of the device description builder's code that was not shipped with 176 (adds the components of a struct or bit-field type).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>Adds Component elements to the type the builder makes; a component's identifier is unique within its type.</summary>
    internal class AddComponentHelper : HelperBase
    {
        readonly PELTELOR.ElreVia.Utilities.LDictionary<string, string> _identifiers = new PELTELOR.ElreVia.Utilities.LDictionary<string, string>();

        public AddComponentHelper(BuilderBase builder)
            : base(builder)
        {
        }

        public IBuilderComponent AddComponent(string stIdentifier, string stType, IBuilderValueType defaultValue, IBuilderStringRef visibleName)
        {
            if (stIdentifier != null && _identifiers.ContainsKey(stIdentifier))
                throw new System.ApplicationException("stIdentifier has to be unique within the type");
            var component = new ComponentBuilder(_context, stIdentifier, stType, defaultValue, visibleName);
            _builder.Value.AppendChild(component.Value);
            _identifiers.Add(stIdentifier, null);
            return component;
        }
    }
}
