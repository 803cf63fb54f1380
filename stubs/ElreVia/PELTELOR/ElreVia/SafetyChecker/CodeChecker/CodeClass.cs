// Stand-in of the host (IDE core) type CodeClass: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SafetyChecker.CodeChecker
{
    /// <summary>Kinds of safety code object (object type and code level), as the safety editor asks the code checker about them.</summary>
    public enum CodeClass
    {
        GVL,
        FBBasic,
        PRGBasic,
        FBExtended,
        PRGExtended,
        FBExternal
    }
}
