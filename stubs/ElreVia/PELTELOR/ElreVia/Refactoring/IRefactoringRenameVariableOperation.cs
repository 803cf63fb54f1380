// Stand-in of the host (IDE core) type IRefactoringRenameVariableOperation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>A refactoring operation renaming a variable.</summary>
    public interface IRefactoringRenameVariableOperation : IRefactoringRenameOperation
    {
    }
}
