// Stand-in of the host (IDE core) type IRefactoringRenameLanguageModelProvidingObjectOperation: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>The rename of an object that provides language model (its old and new name).</summary>
    public interface IRefactoringRenameLanguageModelProvidingObjectOperation : IRefactoringRenameOperation
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        RefactoringReason Reason { get; }
    }
}
