// Stand-in of the host (IDE core) type RefactoringReason: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>Why a refactoring operation is carried out.</summary>
    public enum RefactoringReason
    {
        UserCommand,
        Automatic,
    }
}
