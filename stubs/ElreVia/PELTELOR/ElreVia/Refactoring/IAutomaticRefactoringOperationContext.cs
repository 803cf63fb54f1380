// Stand-in of the host (IDE core) type IAutomaticRefactoringOperationContext: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>A context of automatic refactoring (declared by a definer).</summary>
    public interface IAutomaticRefactoringOperationContext
    {
        Guid Guid { get; }

        string Name { get; }
    }
}
