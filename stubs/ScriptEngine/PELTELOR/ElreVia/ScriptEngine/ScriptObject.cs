// Stand-in of the host's script engine plug-in (type ScriptObject): a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>An object of a project as scripts see it.</summary>
    public class ScriptObject : IScriptObject, IScriptTreeObject, IBaseObject<ScriptObject>
    {
        readonly ScriptDriverProjects _driver;
        ExtendedObject<ScriptObject> _extender;

        internal ScriptObject(ScriptDriverProjects driver, IExtendedObject<IScriptProject> project, Guid objectGuid)
        {
            _driver = driver;
            this.project = project;
            guid = objectGuid;
        }

        public int handle => project.BaseObject.handle;

        public Guid guid { get; }

        public bool is_root => false;

        public IExtendedObject<IScriptProject> project { get; }

        ExtendedObject<ScriptObject> ExtendedSelf => _extender ?? (_extender = (ExtendedObject<ScriptObject>)_driver.Engine.CreateExtendedObject(this));

        /// <summary>The wrapped object that scripts get.</summary>
        public IExtendedObject<ScriptObject> Extender => ExtendedSelf;

        IScriptObjectExtender IScriptObject.Extender => ExtendedSelf;

        IPSNode Node => SystemInstances.ObjectMgr.GetProjectStructure(handle).FindNode(guid, true);

        public string get_name(bool resolve_localized_display_name = false)
        {
            return Node.GetName(false);
        }

        /// <summary>The objects below this one (and below those).</summary>
        public IList<object> get_children(bool recursive = false)
        {
            var result = new List<object>();
            AddChildren(Node, recursive, result);
            return _driver.Engine.CreatePythonTuple(result);
        }

        void AddChildren(IPSNode node, bool bRecursive, List<object> result)
        {
            foreach (IPSNode child in node.GetNodes())
            {
                result.Add(_driver.CreateScriptObject(project, child.ObjectGuid));
                if (bRecursive)
                    AddChildren(child, true, result);
            }
        }

        public override string ToString()
        {
            return get_name();
        }
    }
}
