// Stand-in of the host (IDE core) type IScriptDriverProjects: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>The projects as scripts see them.</summary>
    public interface IScriptDriverProjects
    {
        /// <summary>The primary project, or null when none is open.</summary>
        IExtendedObject<IScriptProject> PrimaryScriptProject { get; }

        /// <summary>The project of the handle as scripts see it.</summary>
        IExtendedObject<IScriptProject> CreateScriptProject(int nProjectHandle);

        /// <summary>The object of the project as scripts see it.</summary>
        IExtendedObject<IScriptObject> CreateScriptObject(IExtendedObject<IScriptProject> project, Guid objectGuid);
    }
}
