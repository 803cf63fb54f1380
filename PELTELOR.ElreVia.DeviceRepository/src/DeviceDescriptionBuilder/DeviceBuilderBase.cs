// Written for this build: part of the device description builder's code that was not shipped with 176 (the base of the device and module device builders).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>
    /// The base of the builders of a device and of a module device: their connectors (with adapters) and functional
    /// attributes (in a Functional element, after the connectors).
    /// </summary>
    internal abstract class DeviceBuilderBase : BuilderBase
    {
        NodeBuilder _functional;

        protected DeviceBuilderBase(BuilderContext context)
            : base(context)
        {
        }

        public IBuilderVarAdapter CreateVarAdapter()
        {
            return new VarAdapterBuilder(_context);
        }

        public IBuilderSlotAdapter CreateSlotAdapter(int nSlotCount, bool bAllowEmpty)
        {
            return new SlotAdapterBuilder(_context, nSlotCount, bAllowEmpty);
        }

        /// <summary>A connector of the module type and interface with the adapter; connectors keep the order they are added in, before the functional attributes.</summary>
        public IBuilderConnector AddConnector(int nModuleType, string stInterface, object adapter)
        {
            ConnectorBuilder connector = new ConnectorBuilder(_context, nModuleType, stInterface, adapter);
            if (_functional != null)
                _xmlElement.InsertBefore(connector.Value, _functional);
            else
                _xmlElement.AppendChild(connector.Value);
            return connector;
        }

        /// <summary>A reference to a module of the description by its module id (to list in an adapter).</summary>
        public IBuilderModule CreateModuleDevice(string stModuleId)
        {
            return new ModuleBuilder(_context, stModuleId);
        }

        /// <summary>A list of module references, starting with the module.</summary>
        public IBuilderModuleList CreateModuleList(IBuilderModule module)
        {
            return new ModuleListBuilder(_context, module);
        }

        /// <summary>A Fixed adapter holding the modules of the list.</summary>
        public IBuilderFixedAdapter CreateFixedAdapter(IBuilderModuleList moduleList)
        {
            return new FixedAdapterBuilder(_context, moduleList);
        }

        /// <summary>An attribute of the Functional element (created at the first one); a value starting with a CDATA marker is written as it is.</summary>
        public void AddFunctionalAttribute(string stName, string stValue)
        {
            if (_functional == null)
                _functional = _xmlElement.AppendChild("Functional");
            NodeBuilder attribute = new NodeBuilder("Attribute", stValue ?? string.Empty);
            attribute.AddStringAttribute("name", stName);
            _functional.AppendChild(attribute);
        }
    }
}
