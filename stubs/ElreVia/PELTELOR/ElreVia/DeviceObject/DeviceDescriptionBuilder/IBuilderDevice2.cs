// Stand-in of the host (IDE core) type IBuilderDevice2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A later version of the builder's device: its connectors (with their adapters), module lists and functional attributes.</summary>
    public interface IBuilderDevice2 : IBuilderDevice
    {
        IBuilderVarAdapter CreateVarAdapter();

        /// <summary>An adapter of the number of slots (which may stay empty when asked).</summary>
        IBuilderSlotAdapter CreateSlotAdapter(int nSlotCount, bool bAllowEmpty);

        /// <summary>A connector of the module type and interface with the adapter (an <see cref="IBuilderConnector3"/>).</summary>
        IBuilderConnector AddConnector(int nModuleType, string stInterface, object adapter);

        /// <summary>A functional attribute of the device (name and value), which the device object gives as its attribute.</summary>
        void AddFunctionalAttribute(string stName, string stValue);

        /// <summary>A reference to a module of the description (by its module id), to list in an adapter.</summary>
        IBuilderModule CreateModuleDevice(string stModuleId);

        /// <summary>A list of modules, starting with the module.</summary>
        IBuilderModuleList CreateModuleList(IBuilderModule module);

        /// <summary>An adapter whose modules are always plugged (those of the list).</summary>
        IBuilderFixedAdapter CreateFixedAdapter(IBuilderModuleList moduleList);
    }
}
