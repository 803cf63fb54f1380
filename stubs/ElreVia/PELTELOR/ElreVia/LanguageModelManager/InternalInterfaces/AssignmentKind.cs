// Stand-in of the host (IDE core) type AssignmentKind: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    /// <summary>The kind of an assignment of the parse tree.</summary>
    public enum AssignmentKind
    {
        /// <summary>a := b</summary>
        Assign,
        /// <summary>a REF= b</summary>
        RefAssign,
        /// <summary>a S= b</summary>
        Set,
        /// <summary>a R= b</summary>
        Reset,
        /// <summary>a => b (an output of a call)</summary>
        Output
    }
}
