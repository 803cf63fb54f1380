// Stand-in of the host (IDE core) type IScriptDeviceObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>The extension of a script object that is a device.</summary>
    public interface IScriptDeviceObject
    {
    }
}
