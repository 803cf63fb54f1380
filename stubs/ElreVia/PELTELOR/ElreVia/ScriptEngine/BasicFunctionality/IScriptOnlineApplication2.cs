// Stand-in of the host (IDE core) type IScriptOnlineApplication2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>An online application with the online device it runs on.</summary>
    public interface IScriptOnlineApplication2 : IScriptOnlineApplication
    {
        IScriptOnlineDevice online_device { get; }
    }
}
