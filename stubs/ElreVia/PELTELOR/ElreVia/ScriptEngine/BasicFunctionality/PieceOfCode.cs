// Stand-in of the host (IDE core) type PieceOfCode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>Script code handed to the host to run (e.g. in the primary thread).</summary>
    public delegate void PieceOfCode();
}
