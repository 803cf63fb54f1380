// Stand-in of the host (IDE core) type IRefactoringHelper2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringHelper2 : IRefactoringHelper
    {
    }
}
