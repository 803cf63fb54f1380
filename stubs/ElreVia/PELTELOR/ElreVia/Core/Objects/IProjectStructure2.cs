// Stand-in of the host (IDE core) type IProjectStructure2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A project structure that tells the changes of each completed transaction together.</summary>
    public interface IProjectStructure2 : IProjectStructure
    {
        event PSChangedEventHandler TransactionCompleted;
    }
}
