// Stand-in of the host (IDE core) type AutomaticRefactoringQueryResult: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>The answer of an automatic refactoring query.</summary>
    public enum AutomaticRefactoringQueryResult
    {
        /// <summary>The refactoring was done.</summary>
        Success,
        /// <summary>The caller goes on with the refactoring.</summary>
        PerformRefactoring,
        /// <summary>The caller does its plain change without refactoring.</summary>
        UseDefaultRefactoring,
        /// <summary>The user cancelled: nothing changes.</summary>
        Cancel
    }
}
