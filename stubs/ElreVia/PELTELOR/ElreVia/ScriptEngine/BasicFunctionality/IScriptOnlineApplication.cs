// Stand-in of the host (IDE core) type IScriptOnlineApplication: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>An application as the online object of scripts sees it.</summary>
    public interface IScriptOnlineApplication
    {
    }
}
