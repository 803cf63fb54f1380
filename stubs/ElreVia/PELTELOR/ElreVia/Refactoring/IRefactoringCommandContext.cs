// Stand-in of the host (IDE core) type IRefactoringCommandContext: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>An object or view that tells the refactoring commands what they would act on.</summary>
    public interface IRefactoringCommandContext
    {
        RefactoringContextType GetRefactoringContext(out Guid signatureGuid, out string stDescription);
    }
}
