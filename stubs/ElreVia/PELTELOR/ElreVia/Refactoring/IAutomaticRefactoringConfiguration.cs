// Stand-in of the host (IDE core) type IAutomaticRefactoringConfiguration: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>Which automatic refactoring operations are switched on in which context.</summary>
    public interface IAutomaticRefactoringConfiguration
    {
        IAutomaticRefactoringOperationContext ContextByGuid(Guid contextGuid);

        IAutomaticRefactoringOperationInfo OperationByGuid(Guid operationGuid);

        bool IsEnabled(IAutomaticRefactoringOperationContext context, IAutomaticRefactoringOperationInfo operation);

        void SetEnabled(IAutomaticRefactoringOperationContext context, IAutomaticRefactoringOperationInfo operation, bool bEnabled);
    }
}
