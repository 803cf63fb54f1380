// Stand-in of the host (IDE core) type DriverFilter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>Chooses the script drivers whose objects are taken.</summary>
    public delegate bool DriverFilter(IScriptDriver driver);
}
