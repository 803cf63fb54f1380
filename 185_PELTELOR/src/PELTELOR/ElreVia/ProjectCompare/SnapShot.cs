/*
 * Wraps items of a project snapshot as comparable nodes, with one node type backed by meta object
 * stubs and another backed by project structure nodes. Each node loads its underlying object
 * through CreateBaseNode and reads name, type, properties and embedded types from it. Parent and
 * child links go back through the owning snapshot's guid lookup, so navigation yields snapshot
 * nodes rather than raw objects. PSSnapShot builds structure nodes and caches the project
 * structure they search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
	internal class MetaObjectSnapShotNode : SnapShotNode<MOSnapShot, IMetaObjectStub>
	{
		public MetaObjectSnapShotNode(MOSnapShot projectSource, Guid guid) : base(projectSource, guid){}

		internal override IMetaObjectStub CreateBaseNode()
		{
			return APEnvironment.ObjectMgr.GetMetaObjectStub(_projectSource.SourceHandle, _guid);
		}

		public override IProjectSourceNode Parent
		{
			get
			{
				if (IsRootNode)
					return null;

                // The parent guid is looked up in the same snapshot, so the result is that
                // snapshot's node for the parent, not the raw stub.
                return _projectSource[this.BaseNode.ParentObjectGuid];
			}
		}

		public override Type ObjectType
		{
            get { return this.BaseNode.ObjectType; }
		}

		public override string Name
		{
            get { return this.BaseNode.Name; }
		}

		public override IEnumerable<IVirtualPSNode> ChildNodes
		{
			get
			{
                // Each sub-object guid is mapped through the snapshot's ByGuid, keeping the order
                // given by SubObjectGuids.
                return this.BaseNode.SubObjectGuids.Select(_projectSource.ByGuid);
			}
		}

		public override IObjectProperty[] GetProperties()
		{
            return this.BaseNode.Properties;
		}

		public override Type[] EmbeddedObjectTypes
		{
			get
			{
                return this.BaseNode.EmbeddedObjectTypes;
			}
		}

		internal override bool IsRootNode
		{
			// A stub whose parent guid is Guid.Empty counts as the root, and Parent returns null
			// for it.
			get {return this.BaseNode.ParentObjectGuid == Guid.Empty; }
		}
	}

	internal class PSSnapShot : SnapShotProjectSource<PSSnapShot, IPSNode>
    {
        private IProjectStructure _projectStructureInternal;

        public PSSnapShot(
            int sourceHandle,
            ProjectSourceFlags flags,
            params Guid[] attributes) : base(sourceHandle, flags, attributes)
        {
        }

        internal IProjectStructure ProjectStructure
        {
            get
            {
                // The structure is fetched on first access and then reused for the life of this
                // snapshot; every structure node's CreateBaseNode searches it.
                if (_projectStructureInternal == null)
                    _projectStructureInternal = APEnvironment.ObjectMgr.GetProjectStructure(this.SourceHandle);
                return _projectStructureInternal;
            }
        }

	    protected override SnapShotNode<PSSnapShot, IPSNode> CreateNode(Guid guid)
	    {
	        return new ProjectStructureSnapShotNode(this, guid);
	    }
	}

	internal class ProjectStructureSnapShotNode : SnapShotNode<PSSnapShot, IPSNode>
	{
		public ProjectStructureSnapShotNode(PSSnapShot projectSource, Guid guid) : base(projectSource, guid){ }
        
		internal override IPSNode CreateBaseNode()
		{
			return _projectSource.ProjectStructure.FindNode(_guid, true);
		}

		public override IProjectSourceNode Parent
		{
			get
			{
				if (this.IsRootNode)
					return null;

                // The parent node's object guid is resolved through this snapshot, giving its
                // snapshot node.
                return _projectSource[this.BaseNode.ParentNode.ObjectGuid];
			}
		}

		public override Type ObjectType
		{
            get { return this.BaseNode.ObjectType; }
		}

		public override string Name
		{
            get { return this.BaseNode.GetName(false); }
		}

		public override IEnumerable<IVirtualPSNode> ChildNodes
		{
			get
			{
                return this.BaseNode.GetNodes()
                    .Select(cn => _projectSource[cn.ObjectGuid]);
			}
		}

		public override IObjectProperty[] GetProperties()
		{
		    // Properties come from the meta object stub for the same guid, not from the structure
		    // node.
		    IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(this.SourceHandle, _guid);
			IObjectProperty[] allProps = stub.Properties;
            // Any ISVFoldersProperty entries are dropped; the remaining properties keep their
            // order.
            IObjectProperty[] properties = allProps.Where(p => !(p is ISVFoldersProperty)).ToArray();
			return properties;
		}

		public override Type[] EmbeddedObjectTypes
		{
			get
			{
				return this.BaseNode.EmbeddedObjectTypes;
			}
		}

		internal override bool IsRootNode
		{
            // Here the root is found by a null ParentNode, not by an empty parent guid.
            get {return this.BaseNode.ParentNode == null; }
		}
	}
}
