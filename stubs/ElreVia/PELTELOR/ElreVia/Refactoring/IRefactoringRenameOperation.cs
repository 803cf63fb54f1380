// Stand-in of the host (IDE core) type IRefactoringRenameOperation: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringRenameOperation : IRefactoringOperation
    {
        string OldName { get; }

        string NewName { get; }

        /// <summary>The signature the renamed item belongs to (null when none).</summary>
        PELTELOR.ElreVia.Core.LanguageModel.ISignature Signature { get; }
    }
}
