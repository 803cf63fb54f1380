// Stand-in of the host (IDE core) type IAutomaticRefactoringOperationInfo: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>An operation of automatic refactoring (declared by a definer).</summary>
    public interface IAutomaticRefactoringOperationInfo
    {
        Guid Guid { get; }

        string Name { get; }
    }
}
