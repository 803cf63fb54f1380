// Stand-in of the host (IDE core) type ISystemInstanceRequiresInitialization: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>A system instance that is told when every system instance has been created.</summary>
    public interface ISystemInstanceRequiresInitialization
    {
        void OnAllSystemInstancesAvailable();
    }
}
