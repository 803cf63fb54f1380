using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.TargetEditors;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
	/// <summary>
	/// This class creates the diff viewer instance for the compare feature of ELREVIA.
	/// </summary>
	[TypeGuid("{601ED0A6-4494-4633-8800-8A70F47362DE}")]
	public class RemoteAlarmsEditorDiffViewFactory : IEmbeddedDiffViewerFactory
	{
		/// <summary>
		/// Return true, if one object to compare is a <see cref="IRemoteAlarmsObject"/> object.
		/// </summary>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Only a plain remote alarms object is handled. If any embedded object types are
			// given, the object is refused.
			return objectType != null && typeof(IRemoteAlarmsObject).IsAssignableFrom(objectType)
				&& (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
		}

		public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
			IDiffGenericViewer viewer = APEnvironment.CreateGenericDiffView();
			RemoteAlarmsDiffContentProvider provider = new RemoteAlarmsDiffContentProvider(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);
			viewer.Initialize(provider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
			return viewer;
		}
	}


	/// <summary>
	/// A content provider for diffing the remote alarm editor
	/// </summary>
	class RemoteAlarmsDiffContentProvider : IDiffGenericContentProvider, IDiffGenericContentProviderBlockAccept
	{
		private readonly int _nLeftProjectHandle;
		private readonly Guid _leftObjectGuid;
		private readonly int _nRightProjectHandle;
		private readonly Guid _rightObjectGuid;
		private IDiffGenericViewer _parentViewer;
		
		/// <summary>
		/// The modification table to accept or discard changes
		/// </summary>
		private readonly IDiffGenericModificationsTable _modifications;

		/// <summary>Constructor</summary>
		internal RemoteAlarmsDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid,
			int nRightProjectHandle, Guid rightObjectGuid)
		{
			_nLeftProjectHandle = nLeftProjectHandle;
			_leftObjectGuid = leftObjectGuid;
			_nRightProjectHandle = nRightProjectHandle;
			_rightObjectGuid = rightObjectGuid;

			_modifications = APEnvironment.CreateDiffModificationsTable();
		}

		/// <summary>
		/// The parent viewer to use when getting other nodes
		/// </summary>
		public IDiffGenericViewer ParentViewer
		{
			get { return _parentViewer; }
			set
			{
				// The viewer is needed for every parent lookup in GetParentNode. For that reason
				// null is refused here instead of failing later during an accept.
				if (value == null)
					throw new ArgumentNullException("ContainingViewer");
				_parentViewer = value;
			}
		}

		/// <summary>
		/// Return the tree for the left object in question
		/// </summary>
		public IDiffGenericNode GetLeftTree()
		{
			return GetTree(_nLeftProjectHandle, _leftObjectGuid);
		}

		/// <summary>
		/// Return the tree for the right object in question
		/// </summary>
		public IDiffGenericNode GetRightTree()
		{
			return GetTree(_nRightProjectHandle, _rightObjectGuid);
		}

		#region Acceptance of changes

		private bool CanInsert(IDiffGenericNode node)
		{
			var parent = GetParentNode(node);
			// An insertion needs a left parent list to insert into. Only devices, alarm classes
			// and alarm groups count as list members here.
			if (parent == null || parent.Left == null)
				return false;

			return node is RemoteDeviceDiffNode
				|| node is RemoteAlarmClassDiffNode
				|| node is RemoteAlarmGroupDiffNode;
		}

		private bool CanDelete(IDiffGenericNode node)
		{
			var parent = GetParentNode(node);
			// The parent's right node is checked here, although Delete later uses the parent's
			// left node as the list.
			if (parent == null || parent.Right == null)
				return false;
			
			return node is RemoteDeviceDiffNode
				|| node is RemoteAlarmClassDiffNode
				|| node is RemoteAlarmGroupDiffNode;
		}

		public bool CanAcceptSingle(IDiffGenericNodePair selection)
		{
			if (selection == null)
				throw new ArgumentNullException("selection");

			// A pair with only a right node is an insertion into the left list, and a pair with
			// only a left node is a deletion from it. Both cases need the parent's left node,
			// because that node receives the list change in Insert and Delete.
			if (selection.Left == null)
				return CanInsert(selection.Right);
			else if (selection.Right == null)
				return CanDelete(selection.Left);

			// both (right and left) nodes exist
			if (  !(selection.Left is RemoteDeviceDiffNode && selection.Right is RemoteDeviceDiffNode)
				&& !(selection.Left is RemoteApplicationDiffNode && selection.Right is RemoteApplicationDiffNode)
				&& !(selection.Left is RemoteAlarmClassDiffNode && selection.Right is RemoteAlarmClassDiffNode)
				&& !(selection.Left is RemoteAlarmGroupDiffNode && selection.Right is RemoteAlarmGroupDiffNode)
				&& !(selection.Left is ValueDiffNode && selection.Right is ValueDiffNode))
			{
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Return the parent node pair for a given node
		/// </summary>
		internal IDiffGenericNodePair GetParentNode(IDiffGenericNode node)
		{
			Debug.Assert(node != null, "node != null");
			// ParentViewer must be set before any accept call is made. Nothing in this class sets
			// it.
			Debug.Assert(ParentViewer != null, "ParentViewer != null");

			return ParentViewer.GetParentNode(node);
		}

		private void Insert(IDiffGenericNode nodeToInsert)
		{
			Debug.Assert(nodeToInsert != null, "nodeToInsert != null");

			// cast left node in order to get index and target node
			var listMemberNode = nodeToInsert as IDiffGenericListMemberNode;
			Debug.Assert(listMemberNode != null, "listMemberNode != null");
			
			// cast left node in order to get container/list with targeted object type
			var parent = GetParentNode(nodeToInsert);
			// Both insertions and deletions are recorded against the parent's left node. That node
			// is the list which AssignModifications later applies to the left project object.
			Debug.Assert(parent != null && parent.Left != null, "parent != null && parent.Left != null");

			var listNode = parent.Left as IDiffGenericListNode;
			Debug.Assert(listNode != null, "listNode != null");

			_modifications.AcceptInsertionToList(listNode, listMemberNode);
		}


		private void Delete(IDiffGenericNode nodeToDelete)
		{
			Debug.Assert(nodeToDelete != null, "nodeToDelete != null");

			// cast left node in order to get index and target node
			var listMemberNode = nodeToDelete as IDiffGenericListMemberNode;
			Debug.Assert(listMemberNode != null, "listMemberNode != null");

			// cast left node in order to get container/list with targeted object type
			var parent = GetParentNode(nodeToDelete);
			Debug.Assert(parent != null && parent.Left != null, "parent != null && parent.Left != null");

			var listNode = parent.Left as IDiffGenericListNode;
			Debug.Assert(listNode != null, "listNode != null");

			_modifications.AcceptDeletionFromList(listNode, listMemberNode);
		}

		/// <summary>Accept the indicated selection of nodes.</summary>
		public bool AcceptSingle(IDiffGenericNodePair selection)
		{
			if (selection == null)
				throw new ArgumentNullException("selection");

			// An insertion or deletion changes the sibling list, so the parent has to be
			// refreshed. A value change on both sides leaves the list unchanged.
			var refreshParent = false;
			if (selection.Left == null)
			{
				Insert(selection.Right);
				refreshParent = true;
			}
			else if (selection.Right == null)
			{
				Delete(selection.Left);
				refreshParent = true;
			}
			else
				_modifications.AcceptValueModification(selection);

			// Changing an alarm class or group, by insertion, deletion or value change, always
			// reports true so the viewer refreshes. Other value changes report true only when the
			// list structure changed.
			if (selection.Left != null && selection.Left is RemoteAlarmClassDiffNode)
				return true;
			if (selection.Right != null && selection.Right is RemoteAlarmClassDiffNode)
				return true;
			if (selection.Left != null && selection.Left is RemoteAlarmGroupDiffNode)
				return true;
			if (selection.Right != null && selection.Right is RemoteAlarmGroupDiffNode)
				return true;

			return refreshParent;
		}

		/// <summary>
		/// Determines whether the provider has accepted changes.
		/// </summary>
		/// <returns><code>true</code> if the provider has accepted changes;</returns>
		public bool IsDirty()
		{
			return _modifications.IsDirty();
		}

		/// <summary>
		/// Called by the merge viewer, if the merge dialog is finished.
		/// </summary>
		/// <param name="commit"><code>true</code>, if the dialog has been closed by the
		/// OK button, false if and only if the dialog has been closed by it's Cancel button</param>
		public void Finish(bool commit)
		{
			// Nothing is written when the dialog was cancelled or nothing was accepted. In those
			// cases the object is never opened for modification.
			if (!commit || !IsDirty())
				return;

			IMetaObject obj = null;
			try
			{
				// The accepted changes always go to the left project object. The right side serves
				// only as the source of values.
				obj = APEnvironment.ObjectMgr.GetObjectToModify(_nLeftProjectHandle, _leftObjectGuid);
				_modifications.AssignModifications(obj.Object);
			}
			finally
			{
				// The object is handed back in finally, so a failure while assigning modifications
				// does not leave it checked out for modification.
				if (obj != null)
					APEnvironment.ObjectMgr.SetObject(obj, commit, this);
			}
		}

		#endregion

		#region IDiffGenericContentProviderBlockAccept Members
		/// <summary>
		/// Determines, whether the indicated block of this provider can be accepted.
		/// </summary>
		/// <param name="selection">Specifies the blocks to be queried.</param>
		/// <returns>True, if the indicated block of this provider can be accepted.</returns>
		public bool CanAcceptBlock(IDiffGenericNodePair selection)
		{
			return false;
		}

		/// <summary>
		/// Determine which (children of) nodes of the indicated block could not be acopted by AcceptChildren.
		/// </summary>
		/// <param name="selection">Specifies the block of nodes to be queried</param>
		/// <returns>In the result, the values of the dictionary's entries indicate the nodes that can be accepted.</returns>
		public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(IDiffGenericNodePair selection)
		{
			return null;
		}
		#endregion

		private IDiffGenericNode GetTree(int projectHandle, Guid objectGuid)
		{
			// The object is read only to build the display tree. Changes go through the
			// modifications table and are written in Finish.
			var remoteAlarmObject = (IRemoteAlarmsObject)APEnvironment.ObjectMgr.GetObjectToRead(projectHandle,
				objectGuid).Object;

			// The tree is rooted as sentinel, then one category, then devices. The device,
			// application and class/group levels must match the node types that CanAcceptSingle
			// and AcceptSingle test.
			var rootNode = new SentinelDiffNode(this);

			var remoteDeviceNode = new SentinelCategoryDiffNode(this, Strings.RemoteAlarmsColumnNameGroupsAndClasses, null);
			rootNode.AddChild(remoteDeviceNode);

			if (remoteAlarmObject.RemoteDevices != null)
			{
				// Each device gets exactly one application node, with the two count nodes first
				// and then the classes and groups containers. AlarmConfiguration is used without a
				// null check.
				foreach (IRemoteDevice aco in remoteAlarmObject.RemoteDevices)
				{
					var devNode = new RemoteDeviceDiffNode(this, _modifications, aco);
					remoteDeviceNode.AddChild(devNode);

						var acNode = new RemoteApplicationDiffNode(this, _modifications, aco.AlarmConfiguration);
						devNode.AddChild(acNode);

						// node for the number of latch variables
						var remoteCountLatchVarNode = new AlarmConfigCountLatchVariablesNode(this, _modifications, 
																						aco.AlarmConfiguration.CountLatchVariables);
						acNode.AddChild(remoteCountLatchVarNode);

						// node for the number of alarm messages
						var remoteCountAlarmMessagesNode = new AlarmConfigCountAlarmMessagesNode(this, _modifications,
						                                                                        aco.AlarmConfiguration.CountAlarmMessages);
						acNode.AddChild(remoteCountAlarmMessagesNode);

						// create child nodes for classes and groups
						var remotealarmClassesNode = new RemoteAlarmClassesDiffNode(this);
						acNode.AddChild(remotealarmClassesNode);

						// A null class or group list gives an empty container node, so both sides
						// keep the same shape.
						if (aco.AlarmConfiguration.AlarmClasses != null)
						{
							foreach (IRemoteAlarmClass cls in aco.AlarmConfiguration.AlarmClasses)
							{
								var remotealarmClassNode = new RemoteAlarmClassDiffNode(this, _modifications, cls);
								remotealarmClassesNode.AddChild(remotealarmClassNode);
		
								var remotemapToLocalNode = new AlarmClassMapToLocalNode(this, _modifications,
								                                                 cls.MappedLocalAlarmClass);
								remotealarmClassNode.AddChild(remotemapToLocalNode);
							}
						}

						var remotealarmGroupsNode = new RemoteAlarmGroupsDiffNode(this);
						acNode.AddChild(remotealarmGroupsNode);

						if (aco.AlarmConfiguration.AlarmGroups != null)
						{
							foreach (IRemoteAlarmGroup grp in aco.AlarmConfiguration.AlarmGroups)
							{
								var remotealarmGroupNode = new RemoteAlarmGroupDiffNode(this, _modifications, grp);
								remotealarmGroupsNode.AddChild(remotealarmGroupNode);

								var remoteAlarmGroupCountAlarmsNode = new AlarmGroupCountAlarmsNode(this, _modifications,
																								grp.CountAlarms);
								remotealarmGroupNode.AddChild(remoteAlarmGroupCountAlarmsNode);
							}
						}
				}
			}

			return rootNode;
		}
	}


	/// <summary>
	/// Provides some common functionality for all nodes in the diff tree to prevent common subsets
	/// for getting implemented twice and to allow for easier changes later during the development process.
	/// 
	/// The IDiffGenericNodeWithProvider interface is implemented via this class too, but this is not mandatory.
	/// </summary>
	abstract class AbstractRemoteAlarmsDiffNode : IDiffGenericNode, IDiffGenericNodeWithProvider
	{
		protected IDiffGenericContentProviderBase _provider;
		protected readonly System.Drawing.Icon _icon;

		public abstract bool EqualsFlat(IDiffGenericNode other);
		public abstract string GetString();

		/// <summary>
		/// Children are kept in insertion order, and that order is the order the diff view shows.
		/// </summary>
		protected LList<IDiffGenericNode> _children = new LList<IDiffGenericNode>();

		internal AbstractRemoteAlarmsDiffNode(IDiffGenericContentProviderBase provider)
		{
			_provider = provider;
		}

		internal AbstractRemoteAlarmsDiffNode(IDiffGenericContentProviderBase provider, System.Drawing.Icon icon)
		{
			_provider = provider;
			_icon = icon;
		}

		#region IDiffGenericNode Members

		/// <summary>A list of children</summary>
		public IList<IDiffGenericNode> ChildNodes
		{
			get { return _children; }
		}

		/// <summary>
		/// Icon for this node.
		/// </summary>
		public System.Drawing.Icon Icon
		{
			get { return _icon; }
		}

		#endregion

		#region IDiffGenericNodeWithProvider Members

		/// <summary>
		/// The provider that is associated with this node
		/// </summary>
		public IDiffGenericContentProviderBase Provider { get { return _provider; } }

		#endregion

		/// <summary>Adds a child node</summary>
		internal void AddChild(IDiffGenericNode node)
		{
			_children.Add(node);
		}
	}	

	abstract class AbstractRemoteAlarmsListMemberDiffNode : AbstractRemoteAlarmsDiffNode
		, IDiffGenericListMemberNode
	{
		/// <summary>
		/// -1 is the starting value. The modifications table sets the real virtual index.
		/// </summary>
		protected int _virtualIndex = -1;

		internal AbstractRemoteAlarmsListMemberDiffNode(IDiffGenericContentProviderBase provider)
			: base (provider)
		{}

		internal AbstractRemoteAlarmsListMemberDiffNode(IDiffGenericContentProviderBase provider,
			System.Drawing.Icon icon)
			: base(provider, icon)
		{}

		#region IDiffGenericListMemberNode Members

		/// <summary>The virtual index of this node in the list of changes recorded in a modification table.</summary>
		public int VirtualIndex
		{
			get { return _virtualIndex; }
			set { _virtualIndex = value; }
		}

		#endregion
	}


	/// <summary>
	/// A dummy root node for the visual tree in the diff view, we display to the user.
	/// </summary>
	sealed class SentinelDiffNode : AbstractRemoteAlarmsDiffNode
	{
		internal SentinelDiffNode(IDiffGenericContentProviderBase provider)
			: base(provider)
		{ }

		public override bool EqualsFlat(IDiffGenericNode other)
		{
			// Returning false means the sentinel root never counts as flat-equal to another node.
			return false;
		}

		public override string GetString()
		{
			// The root is never shown, so asking for its text is an error rather than returning an
			// empty label.
			throw new InvalidOperationException("RemoteAlarmsDiffNode must not be used for displaying to the user");
		}
	}

	/// <summary>
	/// A category for a group of remote alarm objects.
	/// </summary>
	class SentinelCategoryDiffNode : AbstractRemoteAlarmsDiffNode
		, IDiffGenericNodeOpposeDespiteChanges
		, IDiffGenericNodeWithSimpleValue
		, IDiffGenericListNode
	{
		private string _category;

		internal SentinelCategoryDiffNode(IDiffGenericContentProviderBase provider, string category,
			System.Drawing.Icon icon)
			: base(provider, icon)
		{
			_category = category;
		}

		#region IDiffGenericNodeWithSimpleValue Members
		/// <summary>
		/// Called if this node has been selected and should be assigned to the given project
		/// </summary>
		public void AssignValue(IObject modifiableObject, object value)
		{
			// A non-string value is stored as null.
			_category = value as string;
		}

		/// <summary>
		/// Value of this node.
		/// </summary>
		public object Value
		{
			get { return _category; }
		}
		#endregion
		
		public override bool EqualsFlat(IDiffGenericNode other)
		{
			var category = other as SentinelCategoryDiffNode;
			if (category == null)
				return false;
			// Two categories match by their label alone.
			return _category == category._category;
		}

		public override string GetString()
		{
			return _category;
		}
		#region IDiffGenericListNode Members

		/// <summary>Inserts and deletes the given nodes to and from this list.</summary>
		/// <param name="obj">Metaobject that itemsToInsert shall be inserted into</param>
		/// <param name="insertions">Items to insert</param>
		/// <param name="deletions">Itemst to delete</param>
		public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions,
			IEnumerable<IDiffGenericListMemberNode> deletions)
		{
			// This assumes obj is an IRemoteAlarmsObject. Any other object makes acc null, and the
			// first deletion or insertion then throws a NullReferenceException.
			var acc = obj as IRemoteAlarmsObject;

			// sort the children
			SortedList<int, IDiffGenericListMemberNode> list
				= new SortedList<int, IDiffGenericListMemberNode>();
			// Existing children and pending insertions share one list keyed by VirtualIndex, so
			// their order defines the target positions. SortedList.Add throws on a duplicate key,
			// so an insertion must never reuse the VirtualIndex of an existing child.
			foreach (IDiffGenericListMemberNode child in ChildNodes)
				list.Add(child.VirtualIndex, child);

			// actually delete the nodes to delete
			foreach (var toDelete in deletions)
			{
				// Each device is removed from the project object at its current position among the
				// remaining existing devices, and the entry is dropped afterwards. This keeps the
				// positions used by later deletions matching the project list as it shrinks.
				acc.RemoveRemoteDevice(list.IndexOfKey(toDelete.VirtualIndex));
				list.Remove(toDelete.VirtualIndex);
			}

			// add the items to insert (only now, so the deletion positions above count only the
			// devices the project has)
			foreach (var child in insertions)
				list.Add(child.VirtualIndex, child);

			// actually insert the items to insert, in list order, so that each position counts only
			// devices already in place
			foreach (var toInsert in insertions.OrderBy(n => n.VirtualIndex))
			{
				// Only the device name and the alarm configuration are passed to
				// InsertRemoteDevice. The counters, classes and groups are then copied one by one
				// from the node's device. A field that is not copied here is left at whatever
				// InsertRemoteDevice gives it.
				var remoteInfo = ((RemoteDeviceDiffNode)toInsert).RemoteDevice.AlarmConfiguration
					as IRemoteAlarmConfigInfo;
				// The insert position is the node's rank among all keys still in the sorted list,
				// not its VirtualIndex. For example, with keys 0, 2 and 5 left, an insertion keyed
				// 2 goes to position 1.
				var remotedevice = acc.InsertRemoteDevice(list.IndexOfKey(toInsert.VirtualIndex),	// add the remote device at the
					((RemoteDeviceDiffNode)toInsert).RemoteDevice.Name, remoteInfo); // requested position
				remotedevice.AlarmConfiguration.CountLatchVariables = 
					((RemoteDeviceDiffNode)toInsert).RemoteDevice.AlarmConfiguration.CountLatchVariables;
				remotedevice.AlarmConfiguration.CountAlarmMessages =
					((RemoteDeviceDiffNode)toInsert).RemoteDevice.AlarmConfiguration.CountAlarmMessages;
				remotedevice.AlarmConfiguration.AlarmsTransCountVar =
					((RemoteDeviceDiffNode)toInsert).RemoteDevice.AlarmConfiguration.AlarmsTransCountVar;
				remotedevice.AlarmConfiguration.AlarmsStorageCountVar =
					((RemoteDeviceDiffNode)toInsert).RemoteDevice.AlarmConfiguration.AlarmsStorageCountVar;

				if (((RemoteDeviceDiffNode)toInsert).RemoteDevice.AlarmConfiguration.AlarmClasses != null)
				{
					foreach (var cls in ((RemoteDeviceDiffNode)toInsert).RemoteDevice.AlarmConfiguration.AlarmClasses)
					{
						// Classes and groups are appended in the source order, so the inserted
						// device keeps the order of the side it came from.
						remotedevice.AlarmConfiguration.AddAlarmClass(cls.Name, cls.MappedLocalAlarmClass);
					}
				}

				if (((RemoteDeviceDiffNode)toInsert).RemoteDevice.AlarmConfiguration.AlarmGroups != null)
				{
					foreach (var grp in ((RemoteDeviceDiffNode)toInsert).RemoteDevice.AlarmConfiguration.AlarmGroups)
					{
						remotedevice.AlarmConfiguration.AddAlarmGroup(grp.Name, grp.CountAlarms);
					}
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// A diff node for the AlarmsRemoteDevice object
	/// </summary>
	class RemoteDeviceDiffNode : AbstractRemoteAlarmsListMemberDiffNode
		, IDiffGenericListNode
		, IDiffGenericNodeWithSimpleValue
	{
		private IDiffGenericModificationsTable _modificationsTable;
		private IRemoteDevice _remoteDevice;

		internal RemoteDeviceDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable,
										IRemoteDevice remoteDevice)
			: base(provider, Utils.GetIcon("DeviceSmall"))
		{
			_modificationsTable = modificationsTable;
			_remoteDevice = remoteDevice;
		}

		#region IDiffGenericNode Members

        public override bool EqualsFlat(IDiffGenericNode other)
        {
			var remoteDevice = other as RemoteDeviceDiffNode;
            if (remoteDevice == null)
                return false;
            // Devices are matched by name alone, so a renamed device appears as one deletion plus
            // one insertion rather than a value change.
            return (_remoteDevice.Name == remoteDevice._remoteDevice.Name);
        }

        public override string GetString()
        {
            return _remoteDevice.Name;
        }
        #endregion

		#region IDiffGenericNodeWithSimpleValue Members

		/// <summary>
		/// Called if this node has been selected and should be assigned to the given project
		/// </summary>
		public void AssignValue(IObject modifiableObject, object value)
		{
			// save the new value in the remote alarms object
			var remoteAcObject = modifiableObject as IRemoteAlarmsObject;
			// The device in the project object is looked up by the node's current name. The node's
			// own name is updated afterwards, so the lookup still finds the old name. If no device
			// has that name, FirstOrDefault returns null and the assignment throws.
			remoteAcObject.RemoteDevices
				.Where(x => x.Name == _remoteDevice.Name).FirstOrDefault().Name = (string)value;

			// save the new value in our element
			_remoteDevice.Name = (string)value;
		}

		/// <summary>
		/// Value of this node. Null if the value is no simple value.
		/// </summary>
		public object Value
		{
			get { return _remoteDevice.Name; }
		}
		#endregion

		#region IDiffGenericListNode Members

		/// <summary>Inserts and deletes the given nodes to and from this list.</summary>
		/// <param name="obj">Metaobject that itemsToInsert shall be inserted into</param>
		/// <param name="insertions">Items to insert</param>
		/// <param name="deletions">Itemst to delete</param>
		public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions,
			IEnumerable<IDiffGenericListMemberNode> deletions)
		{
		}

		#endregion

		#region internal methods and properties

		/// <summary>
		/// Getter method for RemoteDevice property
		/// </summary>
		internal IRemoteDevice RemoteDevice
		{
			get { return _remoteDevice; }
		}
		#endregion
	}

	/// <summary>
	/// A diff node for a <see cref="IRemoteAlarmConfiguration"/> object
	/// </summary>
	class RemoteApplicationDiffNode : AbstractRemoteAlarmsListMemberDiffNode
	, IDiffGenericNodeWithSimpleValue
	{
		private IDiffGenericModificationsTable _modificationsTable;
		private IRemoteAlarmConfiguration _remoteAlarmConfig;

		internal RemoteApplicationDiffNode(IDiffGenericContentProviderBase provider,
                                         IDiffGenericModificationsTable modificationsTable,
                                         IRemoteAlarmConfiguration remoteAlarmConfig)
			: base(provider, Utils.GetIcon("ApplicationSmall"))
		{
			_modificationsTable = modificationsTable;
			_remoteAlarmConfig = remoteAlarmConfig;
		}

		#region IDiffGenericNode Members

		public override bool EqualsFlat(IDiffGenericNode other)
		{
			var acInfo = other as RemoteApplicationDiffNode;
            if (acInfo == null)
                return false;
			// Applications count as equal only when the application name and both count variables
			// match. A change to any of them is shown as a value change.
			return (_remoteAlarmConfig.Application == acInfo._remoteAlarmConfig.Application)
                    && (_remoteAlarmConfig.AlarmsTransCountVar == acInfo._remoteAlarmConfig.AlarmsTransCountVar)
                    && (_remoteAlarmConfig.AlarmsStorageCountVar == acInfo._remoteAlarmConfig.AlarmsStorageCountVar); 
		}

		public override string GetString()
		{
			return _remoteAlarmConfig.Application;
		}
		#endregion

		#region IDiffGenericNodeWithSimpleValue Members

		/// <summary>
		/// Called if this node has been selected and should be assigned to the given project
		/// </summary>
		public void AssignValue(IObject modifiableObject, object value)
		{
			var remoteAlarmsObject = modifiableObject as IRemoteAlarmsObject;
			// The owning device comes from the parent pair's left node, because the application
			// node holds no device of its own. The device in the project object is then found by
			// that name.
			RemoteDeviceDiffNode remoteDeviceNode = (RemoteDeviceDiffNode)((RemoteAlarmsDiffContentProvider)_provider)
				.GetParentNode(this).Left;
			var remoteAc = remoteAlarmsObject.RemoteDevices.Where(x => x.Name == remoteDeviceNode.RemoteDevice.Name)
				.FirstOrDefault();

			// Value must be an IRemoteAlarmConfiguration. Only the application name and the two
			// count variables are copied, first into the project object and then into this node.
			remoteAc.AlarmConfiguration.Application = ((IRemoteAlarmConfiguration)value).Application;
			remoteAc.AlarmConfiguration.AlarmsTransCountVar = ((IRemoteAlarmConfiguration)value).AlarmsTransCountVar;
			remoteAc.AlarmConfiguration.AlarmsStorageCountVar = ((IRemoteAlarmConfiguration)value).AlarmsStorageCountVar;

			// save the new value in our element
			_remoteAlarmConfig.Application = ((IRemoteAlarmConfiguration)value).Application;
			_remoteAlarmConfig.AlarmsTransCountVar = ((IRemoteAlarmConfiguration)value).AlarmsTransCountVar;
			_remoteAlarmConfig.AlarmsStorageCountVar = ((IRemoteAlarmConfiguration)value).AlarmsStorageCountVar;
		}

		/// <summary>
		/// Value of this node. Null if the value is no simple value.
		/// </summary>
		public object Value
		{
			// The whole configuration is exposed as the value, and AssignValue casts it back to
			// IRemoteAlarmConfiguration.
			get { return _remoteAlarmConfig; }
		}
		#endregion

		#region internal methods and properties
		/// <summary>
		/// Getter method for RemoteAlarmConfiguration property
		/// </summary>
        internal IRemoteAlarmConfiguration RemoteAlarmConfiguration
		{
			get { return _remoteAlarmConfig; }
		}
		#endregion
	}
}
