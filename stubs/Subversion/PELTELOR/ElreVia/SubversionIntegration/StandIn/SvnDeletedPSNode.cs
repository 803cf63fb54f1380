// Stand-in of the host's Subversion integration plug-in (type SvnDeletedPSNode): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>
    /// The node of an object deleted in the working copy, read from its base copy: its name, type and parent (a node of
    /// the project, another deleted node, or none at the top). It can't be changed: it is no node of the project.
    /// </summary>
    public class SvnDeletedPSNode : ISvnDeletedPSNode
    {
        readonly ObjectData _data;
        readonly Func<Guid, IPSNode> _findParent;

        public SvnDeletedPSNode(int nProjectHandle, Guid objectGuid, ObjectData data, Func<Guid, IPSNode> findParent)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            _data = data;
            _findParent = findParent;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        IObject _object;

        IObject Object => _object ?? (_object = _data.CreateObject());

        public Type ObjectType => Object.GetType();

        public IPSNode ParentNode => _data.ParentGuid == Guid.Empty ? null : _findParent(_data.ParentGuid);

        public int Index => -1;

        public IPSNode[] GetNodes() => new IPSNode[0];

        public string GetName(bool bQualified) => _data.Name;

        /// <summary>The object of the base copy (read only: it is in no project).</summary>
        public IObject GetObject(bool bToModify)
        {
            if (bToModify)
                throw new InvalidOperationException("A deleted object can't be changed.");
            return Object;
        }

        public bool IsFolder => Object is IFolderObject;

        public IObjectProperty[] ObjectProperties => new IObjectProperty[0];

        public IObjectProperty GetProperty(Guid guid) => null;

        static InvalidOperationException Deleted() => new InvalidOperationException("The object is deleted in the working copy: revert the deletion first.");

        public void Rename(string stNewName) { throw Deleted(); }

        public IPSNode AddNode(Guid objectGuid, IObject obj, string stName, int nIndex) { throw Deleted(); }

        public string GetUniqueName(Guid namespaceGuid, string stBaseName, out Guid conflictingObjectGuid) { throw Deleted(); }

        public void Move(IPSNode newParent, int nIndex) { throw Deleted(); }

        public void Remove() { throw Deleted(); }

        public bool CanPasteFromStream(System.IO.Stream stream) => false;

        public void PasteFromStream(System.IO.Stream stream, EventHandler<PSPasteEventArgs> pasted, EventHandler<PSPasteConflictEventArgs> conflict) { throw Deleted(); }
    }
}
