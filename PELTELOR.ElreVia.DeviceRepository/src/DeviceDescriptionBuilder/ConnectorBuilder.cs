// Written for this build: part of the device description builder's code that was not shipped with 176 (the builder of a device's connector).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>
    /// Builds a Connector element of a device (module type, interface, role, ids, explicit flag as attributes; the interface
    /// name, further interfaces, editor pages, the adapters and the host parameter set as children) as the repository's
    /// reader reads it.
    /// </summary>
    internal class ConnectorBuilder : BuilderBase, IBuilderConnector4
    {
        NodeBuilder _hostParameterSet;

        public ConnectorBuilder(BuilderContext context, int nModuleType, string stInterface, object adapter)
            : base(context, new[] { "InterfaceName", "AdditionalInterface", "ShowEditor", "Var", "Slot", "Fixed", "HostParameterSet" })
        {
            _xmlElement = new NodeBuilder("Connector");
            _xmlElement.AddStringAttribute("moduleType", nModuleType.ToString(System.Globalization.CultureInfo.InvariantCulture));
            _xmlElement.AddStringAttribute("interface", stInterface);
            BuilderBase adapterBuilder = adapter as BuilderBase;
            if (adapterBuilder != null)
                InsertChild(adapterBuilder.Value);
        }

        /// <summary>The InterfaceName element (a reference to the string).</summary>
        public void SetInterfaceName(IBuilderStringRef interfaceName)
        {
            NodeBuilder node = AddStringRef(null, "InterfaceName", interfaceName);
            if (node != null)
                InsertChild(node);
        }

        /// <summary>Another adapter after those the connector has (e.g. a further Fixed adapter).</summary>
        public void AddAdapter(object adapter)
        {
            BuilderBase adapterBuilder = adapter as BuilderBase;
            if (adapterBuilder == null)
                throw new System.ArgumentException("The adapter was not made by this builder.", "adapter");
            InsertChild(adapterBuilder.Value);
        }

        public void SetHideInStatusPage(bool bHide)
        {
            _xmlElement.AddBoolAttribute("hideInStatusPage", bHide);
        }

        /// <summary>A Parameter element of the connector's HostParameterSet element (made at the first one).</summary>
        public IBuilderParameter AddHostParameter(long lParameterId, string stType, IBuilderStringRef name, IBuilderValueType defaultValue)
        {
            ParameterBuilder parameter = new ParameterBuilder(_context, checked((int)lParameterId), stType, name, defaultValue);
            HostParameterSet.AppendChild(parameter.Value);
            return parameter;
        }

        /// <summary>A ParameterSection element of the connector's HostParameterSet element (for 023's EtherCAT converter).</summary>
        public IBuilderParameterSection AddParameterSection(IBuilderStringRef name)
        {
            var section = new ParameterSectionBuilder(_context, name);
            HostParameterSet.AppendChild(section.Value);
            return section;
        }

        NodeBuilder HostParameterSet
        {
            get
            {
                if (_hostParameterSet == null)
                {
                    _hostParameterSet = new NodeBuilder("HostParameterSet");
                    InsertChild(_hostParameterSet);
                }
                return _hostParameterSet;
            }
        }

        public void SetConnectorRole(ConnectorRole role)
        {
            _xmlElement.AddStringAttribute("role", role == ConnectorRole.Child ? "child" : "parent");
        }

        public void SetExplicit(bool bExplicit)
        {
            _xmlElement.AddBoolAttribute("explicit", bExplicit);
        }

        public void SetConnectorId(int nConnectorId)
        {
            _xmlElement.AddStringAttribute("connectorId", nConnectorId.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public void SetHostPath(int nHostPath)
        {
            _xmlElement.AddStringAttribute("hostpath", nHostPath.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public void AddAdditionalInterface(string stInterface)
        {
            NodeBuilder node = new NodeBuilder("AdditionalInterface");
            node.AddStringAttribute("interface", stInterface);
            InsertChild(node);
        }

        public void AddShowEditor(string stEditorPage)
        {
            NodeBuilder node = new NodeBuilder("ShowEditor");
            node.AddStringAttribute("editor", stEditorPage);
            InsertChild(node);
        }
    }
}
