// Stand-in of the host (IDE core) type IScriptOnlineDevice: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A device as the online object of scripts sees it.</summary>
    public interface IScriptOnlineDevice
    {
        IExtendedObject<IScriptObject> device { get; }
    }
}
