// Stand-in of the host (IDE core) type IScriptProject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A project as scripts see it.</summary>
    public interface IScriptProject : IBaseObject<IScriptProject>
    {
        /// <summary>The handle of the project.</summary>
        int handle { get; }

        /// <summary>The active application, or null.</summary>
        IExtendedObject<IScriptObject> active_application { get; }
    }
}
