// Stand-in of the host (IDE core) type IProjectStructure9: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Ninth face of the project structure.</summary>
    public interface IProjectStructure9 : IProjectStructure6, IProjectStructure2
    {
        /// <summary>Raised before a transaction is rolled back.</summary>
        event PSQueryRollbackEventHandler QueryRollback;
    }
}
