// Stand-in of the host (IDE core) type IBuilderVarAdapter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>The adapter of a parent connector (the device plugs into a variable parent).</summary>
    public interface IBuilderVarAdapter
    {
        /// <summary>The most devices the adapter takes.</summary>
        void SetMax(int nMax);
    }
}
