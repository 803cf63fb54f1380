// Written for this build: the script driver's (part 234) script object of a deleted object, which its callers create but that was not shipped.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.SubversionIntegration.ScriptDriver;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
    /// <summary>
    /// An object deleted in the working copy but still in its base revision, as scripts see it: its name, type, place
    /// and its versioning side ("svn"), read from the node the integration keeps for it.
    /// </summary>
    internal sealed class DeletedScriptObject : IDeletedScriptObject
    {
        internal readonly ISvnDeletedPSNode DeletedNode;
        readonly IScriptProject _project;
        IExtendedObject<IDeletedScriptObject> _extender;
        DeletedVersionedObject _svn;

        internal DeletedScriptObject(ISvnDeletedPSNode node, IScriptProject project)
        {
            DeletedNode = node;
            _project = project;
        }

        public IDeletedVersionedObject svn => _svn ?? (_svn = new DeletedVersionedObject(this));

        public IExtendedObject<IDeletedScriptObject> Extender => _extender ?? (_extender = APEnvironment.ScriptEngine.CreateExtendedObject<IDeletedScriptObject>(this));

        public bool is_root => false;

        public Guid type => DeletedNode.ObjectType == null ? Guid.Empty : Common.GuidForType(DeletedNode.ObjectType);

        public Guid guid => DeletedNode.ObjectGuid;

        public IList<Guid> embedded_object_types => new Guid[0];

        public string get_name(bool resolve_localized_display_name = false) => DeletedNode.GetName(false);

        public int index => DeletedNode.Index;

        public bool is_folder => DeletedNode.IsFolder;

        /// <summary>The parent as scripts see it: the project, a live object, or a deleted one.</summary>
        public object parent
        {
            get
            {
                IPSNode parentNode = DeletedNode.ParentNode;
                if (parentNode == null)
                    return _project.Extender;
                if (parentNode is ISvnDeletedPSNode)
                    return new DeletedScriptObject((ISvnDeletedPSNode)parentNode, _project).Extender;
                return APEnvironment.ScriptDriverProjects.CreateScriptObject(_project.Extender, parentNode.ObjectGuid);
            }
        }

        public IExtendedObject<IScriptProject> project => _project.Extender;

        public int handle => _project.handle;

        public IList<object> get_children(bool recursive = false)
        {
            return ((VersionedObject)svn).get_children(recursive);
        }

        public IList<object> find(params string[] names)
        {
            return ((VersionedObject)svn).find(names);
        }

        public IList<object> find(string name, bool recursive = false)
        {
            return ((VersionedObject)svn).find(name, recursive);
        }

        public bool Equals(IDeletedScriptObject other)
        {
            return other != null && other.handle == handle && other.guid == guid;
        }

        public bool Equals(IExtendedObject<IDeletedScriptObject> other)
        {
            return other != null && Equals(other.BaseObject);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IDeletedScriptObject) || Equals(obj as IExtendedObject<IDeletedScriptObject>);
        }

        public override int GetHashCode()
        {
            return guid.GetHashCode() ^ handle;
        }

        public override string ToString() => get_name();
    }
}
