// Stand-in of the host (IDE core) type IDriverInfo7: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Driver information that asks for force variables.</summary>
    public interface IDriverInfo7 : IDriverInfo6
    {
        /// <summary>Whether the I/O configuration declares force variables for the mapped channels.</summary>
        bool CreateForceVariables { get; }
    }
}
