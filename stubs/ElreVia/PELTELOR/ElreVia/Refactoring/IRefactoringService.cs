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

        /// <summary>Creates refactoring operations.</summary>
        IRefactoringFactories Factories { get; }

        /// <summary>Raised when a refactoring was committed.</summary>
        event System.EventHandler<RefactoringCommittedEventArgs> RefactoringCommitted;

        /// <summary>Which automatic refactoring operations are on in which context.</summary>
        IAutomaticRefactoringConfiguration Configuration { get; }

        /// <summary>Raised when a refactoring was performed (before it is committed).</summary>
        event System.EventHandler<RefactoringExecutionEventArgs> RefactoringPerformed;
    }
}
