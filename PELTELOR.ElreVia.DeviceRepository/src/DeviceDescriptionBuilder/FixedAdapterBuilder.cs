// Written for this build: part of the device description builder's code that was not shipped with 176 (the adapter of a parent connector whose modules are always plugged).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>Builds the Fixed element of a parent connector: the Module elements of its list (those modules are always plugged).</summary>
    internal class FixedAdapterBuilder : BuilderBase, IBuilderFixedAdapter
    {
        public FixedAdapterBuilder(BuilderContext context, IBuilderModuleList moduleList)
            : base(context)
        {
            _xmlElement = new NodeBuilder("Fixed");
            if (moduleList != null)
                ((ModuleListBuilder)moduleList).AppendTo(_xmlElement);
        }
    }
}
