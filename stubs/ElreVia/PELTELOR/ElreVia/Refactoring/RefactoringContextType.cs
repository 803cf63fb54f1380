// Stand-in of the host (IDE core) type RefactoringContextType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>What a refactoring command would act on in the current context.</summary>
    public enum RefactoringContextType
    {
        None,
        Object,
        /// <summary>The context is a signature (added for this build, for 119).</summary>
        Signature = 2
    }
}
