// Stand-in of the host (IDE core) type IAutomaticRefactoringHelper3: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>Third version: automatic refactoring of variables (rename, add, move), as the context's operation is configured.</summary>
    public interface IAutomaticRefactoringHelper3 : IAutomaticRefactoringHelper
    {
        AutomaticRefactoringQueryResult TryQueryAndPerformRenameOfVariable(Guid contextGuid, Guid operationGuid, int nProjectHandle, Guid signatureGuid, Guid objectGuid, string stOldName, string stNewName, bool bAskUser);

        AutomaticRefactoringQueryResult TryQueryAndPerformAdditionOfVariable(Guid contextGuid, Guid operationGuid, int nProjectHandle, Guid signatureGuid, Guid objectGuid, IVarDeclaration declaration, bool bAskUser);

        AutomaticRefactoringQueryResult TryQueryAndPerformMoveOfVariable(Guid contextGuid, Guid operationGuid, int nProjectHandle, Guid oldSignatureGuid, Guid oldObjectGuid, string stOldName, Guid newSignatureGuid, Guid newObjectGuid, IVarDeclaration declaration, bool bAskUser);
    }
}
