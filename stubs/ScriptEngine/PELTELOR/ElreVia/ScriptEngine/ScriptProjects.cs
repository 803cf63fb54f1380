// Stand-in of the host's script engine plug-in (type ScriptProjects): a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>The script object "projects": the open projects as scripts see them.</summary>
    public class ScriptProjects
    {
        readonly ScriptDriverProjects _driver;

        internal ScriptProjects(ScriptDriverProjects driver)
        {
            _driver = driver;
        }

        /// <summary>The primary project, or None.</summary>
        public IExtendedObject<IScriptProject> primary => _driver.PrimaryScriptProject;

        /// <summary>Creates a new (empty) project at the path; it becomes the primary project when <paramref name="primary"/>.</summary>
        public IExtendedObject<IScriptProject> create(string path, bool primary = true)
        {
            IProject project = SystemInstances.Engine.Projects.CreateProject(path, primary);
            return _driver.CreateScriptProject(project.Handle);
        }
    }
}
