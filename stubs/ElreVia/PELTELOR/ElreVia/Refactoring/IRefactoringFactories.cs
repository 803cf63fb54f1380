// Stand-in of the host (IDE core) type IRefactoringFactories: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>Creates refactoring operations.</summary>
    public interface IRefactoringFactories
    {
        IRefactoringRenameSignatureOperation CreateRenameSignatureOperation(Guid signatureGuid, RefactoringReason reason, string stNewName);

        IRefactoringRenameOperation CreateRenameVariableOperation(Guid variableGuid, string stOldName, RefactoringReason reason, string stNewName);
    }
}
