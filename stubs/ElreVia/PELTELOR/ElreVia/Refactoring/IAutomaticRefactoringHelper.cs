// Stand-in of the host (IDE core) type IAutomaticRefactoringHelper: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>Asks (by the context's configuration) whether an automatic refactoring is done, and does it.</summary>
    public interface IAutomaticRefactoringHelper
    {
        AutomaticRefactoringQueryResult TryQueryAndPerformRenameOfObject(Guid contextGuid, int nProjectHandle, Guid objectGuid, string stNewName);
    }
}
