// Stand-in of the host (IDE core) type IBuilderSlotAdapter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>The adapter of a child connector: slots for devices below.</summary>
    public interface IBuilderSlotAdapter
    {
        /// <summary>The modules the slot takes (the first is its default).</summary>
        void SetModuleList(IBuilderModuleList moduleList);
    }
}
