// Stand-in of the host (IDE core) type IScriptDriverProjects: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>The projects as scripts see them.</summary>
    public interface IScriptDriverProjects
    {
        /// <summary>The primary project, or null when none is open.</summary>
        IExtendedObject<IScriptProject> PrimaryScriptProject { get; }
    }
}
