// Stand-in of the host (IDE core) type IRefactoringService: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>The refactoring service of the host. (Members are added as parts need them.)</summary>
    public interface IRefactoringService
    {
        /// <summary>Automatic refactoring of renames etc., as the contexts are configured.</summary>
        IAutomaticRefactoringHelper AutomaticRefactoringHelper { get; }

        /// <summary>The helper of the refactoring operations (cross references to change, standard text operations).</summary>
        IRefactoringHelper Helper { get; }
    }
}
