// Stand-in of the host (IDE core) type IProvideDependentRefactorings: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>A plug-in that adds the operations that follow from the operations of a refactoring.</summary>
    public interface IProvideDependentRefactorings
    {
        void ProvideDependentRefactorings(RefactoringCollectDependingRefactoringsEventArgs args);
    }
}
