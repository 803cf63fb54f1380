// Stand-in of the host (IDE core) type CodeClass: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SafetyChecker.CodeChecker
{
    /// <summary>Kinds of safety code object, as the safety editor asks the code checker about them (both spellings its callers use).</summary>
    public enum CodeClass
    {
        Function,
        FunctionBlock,
        Method,
        GlobalVarCollection,
        Structure,
        Union,
        GVL,
        FBBasic,
        PRGBasic,
        FBExtended,
        PRGExtended,
        FBExternal
    }
}
