// Stand-in of the host (IDE core) type IRefactoringRenameSignatureOperation: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringRenameSignatureOperation : IRefactoringRenameOperation
    {
        /// <summary>The signature being renamed.</summary>
        new PELTELOR.ElreVia.Core.LanguageModel.ISignature Signature { get; }
    }
}
