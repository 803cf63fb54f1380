// Stand-in of the host (IDE core) type IRefactoringFactories2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>Creates refactoring operations, second version: the variable rename is typed as such.</summary>
    public interface IRefactoringFactories2 : IRefactoringFactories
    {
        new IRefactoringRenameVariableOperation CreateRenameVariableOperation(Guid variableGuid, string stOldName, RefactoringReason reason, string stNewName);
    }
}
