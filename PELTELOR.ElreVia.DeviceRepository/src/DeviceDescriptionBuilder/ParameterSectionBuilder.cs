// Written for this build: part of the device description builder's code that was not shipped with 176 (a section of a
// connector's host parameters: its name and the parameters in it), added for 023's EtherCAT converter.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>Builds a ParameterSection element (a Name child referring to the string, then the Parameter elements).</summary>
    internal class ParameterSectionBuilder : BuilderBase, IBuilderParameterSection
    {
        public ParameterSectionBuilder(BuilderContext context, IBuilderStringRef name)
            : base(context)
        {
            _xmlElement = new NodeBuilder("ParameterSection");
            NodeBuilder nameNode = AddStringRef(null, "Name", name);
            if (nameNode != null)
                _xmlElement.AppendChild(nameNode);
        }

        public IBuilderParameter AddParameter(int nParameterId, string stType, IBuilderStringRef name, IBuilderValueType defaultValue)
        {
            var parameter = new ParameterBuilder(_context, nParameterId, stType, name, defaultValue);
            _xmlElement.AppendChild(parameter.Value);
            return parameter;
        }
    }
}
