// Stand-in of the host (IDE core) type IBuilderModuleDevice: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A module device of a description being built: its connectors.</summary>
    public interface IBuilderModuleDevice
    {
        /// <summary>An adapter of the number of slots (which may stay empty when asked).</summary>
        IBuilderSlotAdapter CreateSlotAdapter(int nSlotCount, bool bAllowEmpty);

        /// <summary>A connector of the module type and interface with the adapter.</summary>
        IBuilderConnector AddConnector(int nModuleType, string stInterface, object adapter);
    }
}
