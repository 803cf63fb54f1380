// Stand-in of the host (IDE core) type IVariableMapping: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A variable mapped to a data element.</summary>
    public interface IVariableMapping
    {
        string Variable { get; }

        /// <summary>Whether the mapping creates the variable (true) or maps an existing one.</summary>
        bool CreateVariable { get; }
    }
}
