// Stand-in of the host (IDE core) type HitCountCondition: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>When a breakpoint's hit count makes it halt. NONE and Ignore both name "no hit count condition".</summary>
    public enum HitCountCondition
    {
        NONE = 0,
        Ignore = NONE,
        Always,
        Equal,
        Multiple,
        GreaterOrEqual
    }
}
