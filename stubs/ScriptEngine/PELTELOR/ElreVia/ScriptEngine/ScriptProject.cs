// Stand-in of the host's script engine plug-in (type ScriptProject): a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>A project as scripts see it (the root of its tree).</summary>
    public class ScriptProject : IScriptProject, IScriptTreeObject
    {
        readonly ScriptDriverProjects _driver;
        IExtendedObject<IScriptProject> _extender;

        internal ScriptProject(ScriptDriverProjects driver, int nProjectHandle)
        {
            _driver = driver;
            handle = nProjectHandle;
        }

        public int handle { get; }

        public bool is_root => true;

        public IExtendedObject<IScriptProject> Extender => _extender ?? (_extender = _driver.Engine.CreateExtendedObject<IScriptProject>(this));

        public IExtendedObject<IScriptProject> project => Extender;

        public IExtendedObject<IScriptObject> active_application
        {
            get
            {
                Guid app = SystemInstances.Engine.Projects.GetProjectByHandle(handle).ActiveApplication;
                return app == Guid.Empty ? null : _driver.CreateScriptObject(Extender, app);
            }
        }

        /// <summary>The file of the project.</summary>
        public string path => SystemInstances.Engine.Projects.GetProjectByHandle(handle).Path;

        /// <summary>The objects with the name directly below the project (or anywhere in it).</summary>
        public IList<object> find(string name, bool recursive = false)
        {
            IEnumerable<IPSNode> nodes = recursive
                ? SystemInstances.ObjectMgr.GetProjectStructure(handle).GetAllNodes()
                : SystemInstances.ObjectMgr.GetProjectStructure(handle).GetNodes();
            return _driver.Engine.CreatePythonTuple(nodes.Where(n => n.GetName(false) == name)
                .Select(n => (object)_driver.CreateScriptObject(Extender, n.ObjectGuid)));
        }

        public override string ToString()
        {
            return System.IO.Path.GetFileNameWithoutExtension(path);
        }
    }
}
