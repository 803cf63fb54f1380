// Stand-in of the host's script engine plug-in (type ScriptDriverProjects): a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>
    /// The host's projects driver: gives scripts the object "projects" (its "primary" project), and makes the
    /// script objects of projects and of their objects, wrapped with the extensions of the object extenders.
    /// </summary>
    [TypeGuid("{95F453E2-5021-47f5-9D35-2DABA2439B66}")]
    public class ScriptDriverProjects : IScriptDriver, IScriptDriverProjects
    {
        public void OnDriverLoad(IScriptExecutor executor)
        {
            executor.ProvideObjectForScript("projects", new ScriptProjects(this));
        }

        internal IScriptEngine2 Engine => ComponentManager.Singleton.GetSystemInstance<IScriptEngine2>();

        public IExtendedObject<IScriptProject> PrimaryScriptProject
        {
            get
            {
                IProject project = SystemInstances.Engine.Projects.PrimaryProject;
                return project == null ? null : CreateScriptProject(project.Handle);
            }
        }

        public IExtendedObject<IScriptProject> CreateScriptProject(int nProjectHandle)
        {
            return new ScriptProject(this, nProjectHandle).Extender;
        }

        public IExtendedObject<IScriptObject> CreateScriptObject(IExtendedObject<IScriptProject> project, Guid objectGuid)
        {
            if (!SystemInstances.ObjectMgr.ExistsObject(project.BaseObject.handle, objectGuid))
                throw new ArgumentException("The project holds no object " + objectGuid + ".", "objectGuid");
            return new ScriptObject(this, project, objectGuid).Extender;
        }
    }
}
