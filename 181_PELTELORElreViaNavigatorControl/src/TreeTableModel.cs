/*
 * Mirrors one project's structured view as a tree-table model for a navigator control. Refill
 * builds an IProjectModel for the effective project, subscribes to its node events and to the undo
 * manager, then mirrors each displayable project-model node as an ObjectNode under one
 * TopLevelNode and sorts once. Later add, remove and move events edit the tree directly. Loads,
 * modifications, renames and message-indicator changes only queue GUIDs in _pendingUpdates and
 * _pendingSorts, which ProcessQueuedNodesToUpdate and ProcessQueuedNodesToSort drain. Sorts
 * requested between the undo manager's before and after events are deferred the same way. Drag and
 * drop, copy, paste and delete all go through the project model, and AttachToEvents must be paired
 * with DetachFromEvents.
 */
using System;
using System.ComponentModel.Design;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
 
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NavigatorControl
{
	public partial class TreeTableModel : AbstractTreeTableModel, IHoveredNodeTracker
	{
		/// <summary>
		/// Requires a non-null control. Collects, once, every callback the registered navigator
		/// extensions offer for this control. Extensions implementing the numbered extension
		/// interfaces can also contribute icon, project-rendering and action-button callbacks and
		/// an object node renderer.
		/// </summary>
		public TreeTableModel(INavigatorControl control)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			_control = control;

			// Callbacks are gathered in lists and then frozen into arrays, so later filtering and
			// rendering always iterate a fixed set chosen at construction.
			LList<NavigatorRenderingCallback> extendedRenderingCallbacks = new LList<NavigatorRenderingCallback>();
			LList<NavigatorControlFilterCallback> extFilterCallbacks = new LList<NavigatorControlFilterCallback>();
			LList<NavigatorIconCallback> extIconCallbacks = new LList<NavigatorIconCallback>();
			LList<NavigatorProjectRenderingCallback> projectRenderingCallbacks = new LList<NavigatorProjectRenderingCallback>();
			LList<NavigatorActionButtonCallback> actionButtonCallbacks = new LList<NavigatorActionButtonCallback>();
			INavigatorControlObjectNodeRenderer navObjRenderer = null;
			foreach (INavigatorControlExtension ext in APEnvironment.NavigatorControlExtensions)
			{
				NavigatorRenderingCallback rendCallback = ext.GetAdditionalRenderingCallback(_control);
				if (rendCallback != null)
					extendedRenderingCallbacks.Add(rendCallback);

				NavigatorControlFilterCallback filterCallback = ext.GetAdditionalFilterCallback(_control);
				if (filterCallback != null)
					extFilterCallbacks.Add(filterCallback);

				if (ext is INavigatorControlExtension2)
				{
					NavigatorIconCallback iconCal = ((INavigatorControlExtension2)ext).GetAdditionalIconCallback(_control);
					if (iconCal != null)
						extIconCallbacks.Add(iconCal);
				}

				if (ext is INavigatorControlExtension3)
				{
					NavigatorProjectRenderingCallback projRenderCal = ((INavigatorControlExtension3)ext).GetProjectRenderingCallback(_control);
					if (projRenderCal != null)
						projectRenderingCallbacks.Add(projRenderCal);
				}

				if (ext is INavigatorControlExtension4)
				{
					NavigatorActionButtonCallback acc = ((INavigatorControlExtension4)ext).GetAdditionalActionButtonCallback(_control);
					if (acc != null)
						actionButtonCallbacks.Add(acc);
				}

				// Only the first extension that returns a non-null object node renderer wins;
				// later extensions are not asked once navObjRenderer is set.
				if (ext is INavigatorControlExtension5 && navObjRenderer == null)
					navObjRenderer = ((INavigatorControlExtension5)ext).GetObjectNodeRenderer(_control);
			}

			_extendedRenderingCallbacks = extendedRenderingCallbacks.ToArray();
			_extendedFilterCallbacks = extFilterCallbacks.ToArray();
			_extendedIconCallbacks = extIconCallbacks.ToArray();
			_projectRenderingCallbacks = projectRenderingCallbacks.ToArray();
			_actionButtonCallbacks = actionButtonCallbacks.ToArray();
			
			// The model has exactly one column, drawn by ObjectNodeRenderer and edited by the
			// shared ObjectNodeEditor; navObjRenderer may still be null here when no extension
			// supplied one.
			UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, new ObjectNodeRenderer(navObjRenderer, _renderingCallbackData, this), ObjectNodeEditor.Singleton, true);
		}

		/// <summary>
		/// The message indicator service is a static field shared by every instance. Its
		/// subscription keeps this model reachable and notified until DetachFromEvents removes the
		/// same three handlers.
		/// </summary>
		public void AttachToEvents()
		{
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
			APEnvironment.ObjectMgr.ProjectSaved += OnProjectSaved;
			s_messageIndicatorService.ObjectChanged += OnMessageIndicatorServiceObjectChanged;
		}

		public void DetachFromEvents()
		{
			APEnvironment.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
			APEnvironment.ObjectMgr.ProjectSaved -= OnProjectSaved;
			s_messageIndicatorService.ObjectChanged -= OnMessageIndicatorServiceObjectChanged;
		}

		public Guid StructuredViewGuid
		{
			get { return _structuredViewGuid; }
		}

		/// <summary>
		/// Reads and writes whichever comparer NodeComparer returns at that moment. After Refill
		/// swaps in a project model with its own comparer, the value seen here can change.
		/// </summary>
		public bool SortByType
		{
			get { return NodeComparer.SortByType; }
			set { NodeComparer.SortByType = value; }
		}

		public bool SortAscending
		{
			get { return NodeComparer.SortAscending; }
			set { NodeComparer.SortAscending = value; }
		}

		/// <summary>
		/// When true, NodesDrag, DragOver, DragDrop, Copy, CanPaste, Paste and Delete refuse to
		/// act. Project-model events still update the tree.
		/// </summary>
		public bool ReadOnly
		{
			get { return _bReadOnly; }
			set { _bReadOnly = value; }
		}

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		/// <summary>
		/// Non-negative handles are returned unchanged, and -1 resolves to the current primary
		/// project's handle, or -1 when there is none. Every other negative value, including the
		/// initial -2, yields -1. Example: with _nProjectHandle -1 and a primary project of handle
		/// 5, the result is 5; with -2 it is -1.
		/// </summary>
		public int GetEffectiveProjectHandle()
		{
			if (_nProjectHandle >= 0)
				return _nProjectHandle;

			if (_nProjectHandle == -1)
			{
				IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
				if (prj == null)
					return -1;
				return prj.Handle;
			}

			return -1;
		}

		/// <summary>
		/// Returns null for objects that are filtered out, not yet added, or removed, so callers
		/// must check.
		/// </summary>
		public ObjectNode GetObjectNode(Guid objectGuid)
		{
			ObjectNode objNode;
			_objectNodes.TryGetValue(objectGuid, out objNode);
			return objNode;
		}

		/// <summary>
		/// Returns null before the first Refill and after Clear, because both leave _projectModel
		/// null.
		/// </summary>
		public IProjectModelNode GetPMNode(Guid objectGuid)
		{
			if (_projectModel == null)
				return null;

			return _projectModel.GetNode(objectGuid);
		}

		/// <summary>
		/// Empties the tree but does not rebuild it; Refill must follow for the new handle, view
		/// and filter to take effect. The filter callback and its data are consulted by
		/// CheckDisplayObject.
		/// </summary>
		public void SetContent(int nProjectHandle, Guid structuredViewGuid, NavigatorControlFilterCallback callback, object callbackData)
		{
			Clear();
			_nProjectHandle = nProjectHandle;
			_structuredViewGuid = structuredViewGuid;
			_callback = callback;
			_callbackData = callbackData;
		}

		/// <summary>
		/// Only stores the values; nothing is redrawn here.
		/// </summary>
		public void SetRenderingCallback(NavigatorRenderingCallback renderingCallback, object renderingCallbackData)
		{
			_renderingCallback = renderingCallback;
			_renderingCallbackData = renderingCallbackData;
		}

		public NavigatorControlFilterCallback Callback
		{
			get { return _callback; }
		}

		public object CallbackData
		{
			get { return _callbackData; }
		}

		public NavigatorRenderingCallback RenderingCallback
		{
			get { return _renderingCallback; }
		}

		public object RenderingCallbackData
		{
			get { return _renderingCallbackData; }
		}

		/// <summary>
		/// Reads the object's build property, preferring the local flag of IBuildProperty3, and
		/// stores that flag as membership in _explicitlyExcludedFromBuild. Returns true when the
		/// stored flag differs from what the set held before. Example: the set contains the GUID
		/// and the property now reads false, so the GUID is removed and the result is true. A
		/// missing object is dropped from the set and returns false.
		/// </summary>
		bool UpdateExcludeFromBuildInformation(int projectHandle, Guid objectGuid)
		{
			if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, objectGuid))
			{
				_explicitlyExcludedFromBuild.Remove(objectGuid);
				return false;
			}

			IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
			Debug.Assert(objStub != null);

			IBuildProperty buildProp = objStub.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
			bool bOldExcluded;
			if (buildProp is IBuildProperty3)
				bOldExcluded = ((IBuildProperty3)buildProp).ExcludeFromBuildLocal;
			else if (buildProp != null)
				bOldExcluded = buildProp.ExcludeFromBuild;
			else
				bOldExcluded = false;

			// Despite its name, this captures the set's membership before the update, that is, the
			// previously cached state.
			bool bNewExcluded = _explicitlyExcludedFromBuild.Contains(objectGuid);

			if (bOldExcluded)
				_explicitlyExcludedFromBuild.Add(objectGuid);
			else
				_explicitlyExcludedFromBuild.Remove(objectGuid);

			return bOldExcluded != bNewExcluded;
		}

		/// <summary>
		/// Order matters. BeforeRefill is raised, then Clear unsubscribes and disposes the old
		/// model before a new one is built. A negative effective handle returns with an empty tree,
		/// but the finally block still raises AfterRefill and EndLengthyOperation. Clear raises its
		/// own nested Begin/End pair inside this one.
		/// </summary>
		public void Refill()
		{
			try
			{
				RaiseBeginLengthyOperation();

				// Tell that the tree will be rebuilt.
				RaiseBeforeRefill();

				Clear();

				int nProjectHandle = GetEffectiveProjectHandle();
				if (nProjectHandle < 0)
					return;

				_topLevelNode = new TopLevelNode(this);
				UnderlyingModel.AddRootNode(_topLevelNode);
				
				_projectModel = null;
				// A provider may supply a custom project model. When there is no provider, or it
				// returns null, a DefaultProjectModel over the structured view is used.
				if (ProjectModelProvider != null)
					_projectModel = ProjectModelProvider.CreateProjectModel(_control, nProjectHandle, _structuredViewGuid);
				
				if (_projectModel == null)
				{
					IStructuredView structuredView = APEnvironment.ObjectMgr.GetStructuredView(nProjectHandle, _structuredViewGuid);
					Debug.Assert(structuredView != null);
					_projectModel = new DefaultProjectModel(structuredView);
				}

				// Handlers are attached before the tree is filled. OnProjectModelNodeAdded skips
				// GUIDs that already have an ObjectNode, so a node reported during filling is not
				// added twice.
				_projectModel.NodeAdded += OnProjectModelNodeAdded;
				_projectModel.NodeRemoved += OnProjectModelNodeRemoved;
				_projectModel.NodeLoaded += OnProjectModelNodeLoaded;
				_projectModel.NodeModified += OnProjectModelNodeModified;
				_projectModel.NodeMoved += OnProjectModelNodeMoved;
				_projectModel.NodeRenamed += OnProjectModelNodeRenamed;

				// Undo bracketing is only wired when the manager implements IUndoManager2. The
				// IUndoManager5 and IUndoManager6 checks add undo/redo and failure events that end
				// the deferral window as well.
				_undoMgr = APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle) as IUndoManager2;
				if (_undoMgr != null)
				{
					_undoMgr.BeforeBeginCompoundAction += _undoMgr_BeforeBeginCompoundAction;
					_undoMgr.AfterEndCompoundAction += _undoMgr_AfterEndCompoundAction;
					if (_undoMgr is IUndoManager5)
					{
						_undoMgr.ActionUndone += _undoMgr_ActionUndone;
						_undoMgr.ActionRedone += _undoMgr_ActionRedone;
						((IUndoManager5)_undoMgr).BeforeActionUndo += _undoMgr_BeforeActionUndo;
						((IUndoManager5)_undoMgr).BeforeActionRedo += _undoMgr_BeforeActionRedo;
					}

					if (_undoMgr is IUndoManager6)
					{
						((IUndoManager6)_undoMgr).ActionUndoFailed += _undoMgr_ActionUndoFailed;
						((IUndoManager6)_undoMgr).ActionRedoFailed += _undoMgr_ActionRedoFailed;
					}

				}

				// The exclusion cache is filled for every object in the project before any
				// ObjectNode is created.
				foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
					UpdateExcludeFromBuildInformation(nProjectHandle, guid);

				// Nodes are added without per-insert sorting or ObjectNodeAdded events. A single
				// recursive Sort afterwards orders the whole tree.
				foreach (IProjectModelNode pmNode in _projectModel.GetNodes())
					AddPMNode(pmNode, false, false);

				Sort();
			}
			finally
			{
				RaiseAfterRefill();
				RaiseEndLengthyOperation();
			}
		}

		public IEnumerable<IAssociatedMessage> GetAssociatedMessages(Guid objectGuid)
		{
			return s_messageIndicatorService.GetAssociatedMessages(GetEffectiveProjectHandle(), objectGuid);
		}

		public IAssociatedMessage SubMessagesAvailable(Guid objectGuid)
		{
			return s_messageIndicatorService.GetReferenceSubMessage(GetEffectiveProjectHandle(), objectGuid);
		}

		/// <summary>
		/// Ends the deferral window opened by the matching before-handler. It clears the flag, runs
		/// the sorts queued meanwhile, and raises the EndLengthyOperation that pairs with that
		/// handler's BeginLengthyOperation. The undone, redone and failure handlers below do the
		/// same.
		/// </summary>
		private void _undoMgr_AfterEndCompoundAction(object sender, EventArgs e)
		{
		   _bDuringCompoundOperation = false; 
		   ProcessQueuedNodesToSort();
		   RaiseEndLengthyOperation();
		}

		private void _undoMgr_ActionRedone(object sender, UndoEventArgs e)
		{
			_bDuringCompoundOperation = false; 
			ProcessQueuedNodesToSort();
			RaiseEndLengthyOperation();
		}

		private void _undoMgr_ActionUndone(object sender, UndoEventArgs e)
		{
			_bDuringCompoundOperation = false; 
			ProcessQueuedNodesToSort();
			RaiseEndLengthyOperation();
		}

		private void _undoMgr_ActionRedoFailed(object sender, UndoEventArgs e)
		{
			_bDuringCompoundOperation = false;
			ProcessQueuedNodesToSort();
			RaiseEndLengthyOperation();
		}

		private void _undoMgr_ActionUndoFailed(object sender, UndoEventArgs e)
		{
			_bDuringCompoundOperation = false;
			ProcessQueuedNodesToSort();
			RaiseEndLengthyOperation();
		}

		/// <summary>
		/// Opens the deferral window: from here until an after, undone, redone or failed event,
		/// Sort only queues requests in _pendingSorts.
		/// </summary>
		private void _undoMgr_BeforeBeginCompoundAction(object sender, EventArgs e)
		{
		   RaiseBeginLengthyOperation();        
		   _bDuringCompoundOperation = true;
		}

		private void _undoMgr_BeforeActionRedo(object sender, UndoEventArgs e)
		{
			RaiseBeginLengthyOperation();        
			_bDuringCompoundOperation = true;
		}

		private void _undoMgr_BeforeActionUndo(object sender, UndoEventArgs e)
		{
			RaiseBeginLengthyOperation();        
			_bDuringCompoundOperation = true;
		}

		public ITreeTableNode TopLevelNode
		{
			get { return _topLevelNode; }
		}

		/// <summary>
		/// A structure change is raised with no parent and index -1, meaning the whole tree, and
		/// only when the value actually changes.
		/// </summary>
		public bool CheckableNodes
		{
			get { return _bCheckableNodes; }
			set
			{
				if (value == _bCheckableNodes)
					return;
				_bCheckableNodes = value;
				RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
			}
		}

		/// <summary>
		/// Serializes DragData with the environment's binary archive writer, using Unicode
		/// encoding, into an in-memory buffer. LoadDragData reverses this, and its cast throws if
		/// the archive holds another type.
		/// </summary>
		static byte[] SaveDragData(DragData dd)
		{
			using (ChunkedMemoryStream memStream = new ChunkedMemoryStream())
			{
				IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
				Debug.Assert(writer != null);
				writer.Initialize(memStream, System.Text.Encoding.Unicode);
				writer.Save(dd);
				return memStream.ToArray();
			}
		}

		static DragData LoadDragData(byte[] data)
		{
			using (ChunkedMemoryStream memStream = new ChunkedMemoryStream(data))
			{
				IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
				Debug.Assert(reader != null);
				reader.Initialize(memStream);
				return (DragData)reader.Load();
			}
		}

		/// <summary>
		/// Records the current process id and effective project handle next to the serialized
		/// objects, so DragOver and DragDrop can decide whether a move is possible. Returns null in
		/// read-only mode. An IProjectModel2 may add further formats to the data object.
		/// </summary>
		public IDataObject NodesDrag(ObjectNode[] nodes)
		{
			if (_bReadOnly)
				return null;

			if (nodes == null)
				throw new ArgumentNullException("nodes");

			DragData dd = new DragData();
			dd.SourceProcessHandle = System.Diagnostics.Process.GetCurrentProcess().Id;
			dd.SourceProjectHandle = GetEffectiveProjectHandle();
			dd.SourceStructuredViewGuid = _structuredViewGuid;
			// The GUIDs are stored apart from the serialized object data so a drop can find and
			// remove the source nodes on a move and detect a drop onto itself.
			dd.ObjectGuids = Array.ConvertAll<ObjectNode, Guid>(nodes, delegate(ObjectNode node) { return node.ObjectGuid; });
			using (ChunkedMemoryStream ms = new ChunkedMemoryStream())
			{
				_projectModel.CopyToStream(ObjectNodesToPMNodes(nodes), ms, true, true);
				dd.ObjectData = ms.ToArray();
				byte[] data = SaveDragData(dd);
				DataObject dataObject = new DataObject("NavigatorDragData", data);

				IProjectModel2 projectModel2 = _projectModel as IProjectModel2;
				if (projectModel2 != null)
					projectModel2.CustomizeDataObject(dataObject);

				return dataObject;
			}
		}

		/// <summary>
		/// Foreign means the data lacks the "NavigatorDragData" format. Copy is allowed for any
		/// own-format drop onto a node, while move additionally needs the same project and the same
		/// process. Example: a drag from another running instance of the application has a
		/// different process id, so only copy is offered.
		/// </summary>
		public void DragOver(ITreeTableNode destinationNode, IDataObject dataObject, out bool bAllowMove, out bool bAllowCopy, out bool bForeignData)
		{
			bAllowMove = false;
			bAllowCopy = false;
			bForeignData = !dataObject.GetDataPresent("NavigatorDragData");
			if (_bReadOnly || destinationNode == null || bForeignData)
				return;

			bAllowCopy = true;

			byte[] data = (byte[])dataObject.GetData("NavigatorDragData");
			DragData dd = LoadDragData(data);
			
			bAllowMove = dd.SourceProjectHandle == GetEffectiveProjectHandle() && dd.SourceProcessHandle == System.Diagnostics.Process.GetCurrentProcess().Id;
		}

		/// <summary>
		/// An IProjectModel2 can claim the data first and return its own GUIDs. Otherwise success
		/// is judged by whether the object manager's last-change time moves during the paste.
		/// </summary>
		public Guid[] DragDrop(ITreeTableNode destinationNode, IDataObject dataObject, bool bMove, out bool bHasBeenEffective)
		{
			if (_bReadOnly)
			{
				bHasBeenEffective = false;
				return null;
			}

			IProjectModel2 projectModel2 = _projectModel as IProjectModel2;
			if (projectModel2 != null)
			{
				Guid[] guids = projectModel2.EvaluateDataObject(dataObject);
				if (guids != null)
				{
					bHasBeenEffective = true;
					return guids;
				}
			}

			// Taken before any branch, so a drop without own-format data or without a destination
			// compares equal at the end and reports no effect.
			DateTime timeStart = APEnvironment.ObjectMgr.GetLastChange(GetEffectiveProjectHandle());

			DragData dd = null;
			bool bPasteFailed = false;
			if (dataObject.GetDataPresent("NavigatorDragData") && destinationNode != null)
			{
				byte[] data = (byte[])dataObject.GetData("NavigatorDragData");
				
				dd = LoadDragData(data);

				{
					// Dropping onto one of the dragged objects aborts before anything is removed.
					ObjectNode objNode = destinationNode as ObjectNode;
					if (objNode != null)
					{
						// Check whether destinationNode is contained in the list of move objects
						foreach (Guid guid in dd.ObjectGuids)
							if (guid == objNode.ObjectGuid)
							{
								bHasBeenEffective = false;
								return null;
							}
					}

					// A move requested across projects or processes is silently downgraded to a
					// copy.
					if (!(dd.SourceProjectHandle == GetEffectiveProjectHandle() && dd.SourceProcessHandle == System.Diagnostics.Process.GetCurrentProcess().Id))
						bMove = false;

					if (bMove)
					{
						// A move removes the sources first and then pastes the serialized copy.
						// GUIDs without a project-model node are skipped.
						LList<IProjectModelNode> list = new LList<IProjectModelNode>(dd.ObjectGuids.Length);
						foreach (Guid guid in dd.ObjectGuids)
						{
							IProjectModelNode pmNode = _projectModel.GetNode(guid);
							if (pmNode != null)
								list.Add(pmNode);
						}
						_projectModel.Remove(list.ToArray());
					}

					// Re-read after the removal, so only the paste decides whether the drop counts
					// as effective.
					timeStart = APEnvironment.ObjectMgr.GetLastChange(GetEffectiveProjectHandle());
					// A drop on the top-level node has no ObjectNode, so the paste goes to the
					// root with a null destination.
					IProjectModelNode pmDestNode = destinationNode is ObjectNode ? GetPMNode(((ObjectNode)destinationNode).ObjectGuid) : null;
					using (ChunkedMemoryStream stream = new ChunkedMemoryStream(dd.ObjectData))
						_projectModel.PasteFromStream(pmDestNode, stream, true, out bPasteFailed);
				}
			}

			DateTime timeEnd = APEnvironment.ObjectMgr.GetLastChange(GetEffectiveProjectHandle());
			// Effective only if the project changed during the paste and the paste did not report
			// failure.
			bHasBeenEffective = timeStart != timeEnd && !bPasteFailed;

			// The dragged GUIDs are returned even when nothing changed; null comes back only when
			// no own-format data was dropped onto a node.
			return dd != null ? dd.ObjectGuids : null;
		}
		
		/// <summary>
		/// Skips objects rejected by CheckDisplayObject. It creates and registers the ObjectNode,
		/// builds the whole subtree below it, and then inserts it into its parent, raising one
		/// inserted event per level. The node is attached only when its parent is the top level or
		/// the parent's ObjectNode exists.
		/// </summary>
		private void AddPMNode(IProjectModelNode pmNode, bool sort, bool raiseObjectNodeAdded)
		{
			Debug.Assert(pmNode != null);
			if (!CheckDisplayObject(pmNode.ObjectGuid))
				return;

			ITreeTableNode parent = null;
			if (pmNode.ParentNode != null)
				parent = GetObjectNode(pmNode.ParentNode.ObjectGuid);
			else
				parent = _topLevelNode;

			ObjectNode objNode = new ObjectNode(this, pmNode.ObjectGuid, parent);
			// Registration happens before recursing, because each child looks up this node as its
			// parent via GetObjectNode.
			_objectNodes[pmNode.ObjectGuid] = objNode;

			// Children inherit the sort flag but never raise ObjectNodeAdded; only the top of an
			// added subtree does.
			foreach (IProjectModelNode childPMNode in pmNode.GetChildNodes())
				AddPMNode(childPMNode, sort, false);

			if (pmNode.ParentNode == null)
			{
				int nIndex = _topLevelNode.AddChild(pmNode.ObjectGuid);
				UnderlyingModel.RaiseInserted(new TreeTableModelEventArgs(_topLevelNode, nIndex, objNode));
				if (sort)
					Sort(_topLevelNode, false);
			}
			else
			{
				ObjectNode parentObjNode = GetObjectNode(pmNode.ParentNode.ObjectGuid);
				if (parentObjNode != null)
				{
					int nIndex = parentObjNode.AddChild(pmNode.ObjectGuid);
					UnderlyingModel.RaiseInserted(new TreeTableModelEventArgs(parentObjNode, nIndex, objNode));
					if (sort)
						Sort(parentObjNode, false);
				}
			}

			if (raiseObjectNodeAdded && objNode != null)
				RaiseObjectNodeAdded(new ObjectNodeEventArgs(objNode));
		}

		/// <summary>
		/// Does nothing for GUIDs with no ObjectNode. Otherwise it unregisters the node and all
		/// descendants from _objectNodes, but only the top node, when removeFromModel is true, is
		/// detached from its parent, since the descendants leave with it.
		/// </summary>
		private void RemovePMNode(IProjectModelNode pmNode, bool removeFromModel)
		{
			Debug.Assert(pmNode != null);
			ObjectNode objNode;
			_objectNodes.TryGetValue(pmNode.ObjectGuid, out objNode);
			if (objNode == null)
				return;

			_objectNodes.Remove(pmNode.ObjectGuid);
			foreach (IProjectModelNode childPMNode in pmNode.GetChildNodes())
				RemovePMNode(childPMNode, false);

			if (removeFromModel)
			{
				// The detach path depends on the parent's type: an ObjectNode, the TopLevelNode,
				// or otherwise the model's root sentinel.
				if (objNode.Parent is ObjectNode)
				{
					ObjectNode parent = (ObjectNode)objNode.Parent;
					Debug.Assert(parent != null);
					int nIndex = parent.GetIndex(objNode);
					if (nIndex >= 0)
					{
						parent.RemoveChildAt(nIndex);
						UnderlyingModel.RaiseRemoved(new TreeTableModelEventArgs(parent, nIndex, objNode));
					}
				}
				else if (objNode.Parent is TopLevelNode)
				{
					TopLevelNode parent = (TopLevelNode)objNode.Parent;
					Debug.Assert(parent != null);
					int nIndex = parent.GetIndex(objNode);
					if (nIndex >= 0)
					{
						parent.RemoveChildAt(nIndex);
						UnderlyingModel.RaiseRemoved(new TreeTableModelEventArgs(parent, nIndex, objNode));
					}
				}
				else
				{
					int nIndex = UnderlyingModel.Sentinel.GetIndex(objNode);
					if (nIndex >= 0)
						UnderlyingModel.RemoveRootNode(nIndex);
				}
			}
		}

		/// <summary>
		/// Tears down in a fixed order. It removes the root nodes and the GUID map, unsubscribes
		/// and disposes the project model, and detaches the undo manager using the same interface
		/// checks that were used when attaching.
		/// </summary>
		internal void Clear()
		{
			try
			{
				RaiseBeginLengthyOperation();

				UnderlyingModel.ClearRootNodes();
				_objectNodes.Clear();

				if (_projectModel != null)
				{
					_projectModel.NodeAdded -= OnProjectModelNodeAdded;
					_projectModel.NodeRemoved -= OnProjectModelNodeRemoved;
					_projectModel.NodeLoaded -= OnProjectModelNodeLoaded;
					_projectModel.NodeModified -= OnProjectModelNodeModified;
					_projectModel.NodeMoved -= OnProjectModelNodeMoved;
					_projectModel.NodeRenamed -= OnProjectModelNodeRenamed;
					_projectModel.Dispose();
					_projectModel = null;
				}

				if (_undoMgr != null)
				{
					_undoMgr.BeforeBeginCompoundAction -= _undoMgr_BeforeBeginCompoundAction;
					_undoMgr.AfterEndCompoundAction -= _undoMgr_AfterEndCompoundAction;
					if (_undoMgr is IUndoManager5)
					{
						_undoMgr.ActionUndone -= _undoMgr_ActionUndone;
						_undoMgr.ActionRedone -= _undoMgr_ActionRedone;
						((IUndoManager5)_undoMgr).BeforeActionUndo -= _undoMgr_BeforeActionUndo;
						((IUndoManager5)_undoMgr).BeforeActionRedo -= _undoMgr_BeforeActionRedo;
					}

					if (_undoMgr is IUndoManager6)
					{
						((IUndoManager6)_undoMgr).ActionUndoFailed -= _undoMgr_ActionUndoFailed;
						((IUndoManager6)_undoMgr).ActionRedoFailed -= _undoMgr_ActionRedoFailed;
					}

					_undoMgr = null;
				}
			}
			finally
			{
				RaiseEndLengthyOperation();
			}
		}

		/// <summary>
		/// Does nothing while the handle is still the initial -2; otherwise it sorts the whole tree
		/// from the top-level node.
		/// </summary>
		public void Sort()
		{
			if (_nProjectHandle == -2)
				return;

			Sort(_topLevelNode, true);
		}

		/// <summary>
		/// Inside an undo bracket the request is only queued, keyed by the node's GUID, or
		/// Guid.Empty for the top-level node. A later request for the same node overwrites its
		/// recursive flag, and other node types are ignored. Outside a bracket it sorts immediately
		/// with an ObjectNodeComparer between BeforeSort and AfterSort.
		/// </summary>
		void Sort(ITreeTableNode node, bool bRecursive)
		{
           if (_bDuringCompoundOperation)
           {
               if (node is ObjectNode)
                   _pendingSorts[((ObjectNode)node).ObjectGuid] = bRecursive;

               else if (node is TopLevelNode)
                   _pendingSorts[Guid.Empty] = bRecursive;
			}
		   else 
		   {
			   try
			   {
				   RaiseBeginLengthyOperation();

				   RaiseBeforeSort();
				   base.Sort(node, bRecursive, new ObjectNodeComparer(this));
			   }
			   finally 
			   {
				   RaiseAfterSort();
				   RaiseEndLengthyOperation();
			   }
		   }
		}

	   private void ProcessQueuedNodesToSort()
	   {
			// Iterates a copy of the queue. Entries whose node has since disappeared resolve to
			// null and are skipped. Each entry sits in its own try, so an exception from one entry
			// does not stop the others.
			LDictionary<Guid, bool> pendingSorts = new LDictionary<Guid, bool>(_pendingSorts);

			try
			{
				RaiseBeginLengthyOperation();

				RaiseBeforeSort();

				ITreeTableNode sortNode;
				foreach (KeyValuePair<Guid, bool> kvp in pendingSorts)
				{
					try
					{
						// Guid.Empty means: root node
						if (kvp.Key != Guid.Empty)
							sortNode = GetObjectNode(kvp.Key);

						else
							sortNode = _topLevelNode;

						if (sortNode != null)
							base.Sort(sortNode, kvp.Value, new ObjectNodeComparer(this));
					}
					catch {}
				}
			}
			finally
			{
				RaiseAfterSort();
				RaiseEndLengthyOperation();
			}
         
			_pendingSorts.Clear();
	   }

		/// <summary>
		/// Returns false for a negative effective handle or a missing object. Otherwise the
		/// SetContent filter and every extension filter must all accept the object's stub, each
		/// receiving the SetContent callback data.
		/// </summary>
		public bool CheckDisplayObject(Guid objectGuid)
		{
			int nProjectHandle = GetEffectiveProjectHandle();
			if (nProjectHandle >= 0 && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
			{
				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				Debug.Assert(metaObjectStub != null);

				if (_callback != null && !_callback(_control, metaObjectStub, _callbackData))
					return false;

				foreach (NavigatorControlFilterCallback callback in _extendedFilterCallbacks)
					if (!callback(_control, metaObjectStub, _callbackData))
						return false;

				return true;
			}
			return false;
		}

		/// <summary>
		/// The public overload never redraws immediately; existing nodes are only queued for
		/// ProcessQueuedNodesToUpdate.
		/// </summary>
		public void UpdateNodes(Guid[] objectGuids)
		{
			UpdateNodes(objectGuids, false);
		}

		/// <summary>
		/// Compares, for each GUID, whether it should be shown with whether it is shown. It removes
		/// nodes that are now filtered out and adds newly visible nodes. Existing nodes, and the
		/// top level for Guid.Empty, are redrawn when bForce is set and queued otherwise. Example:
		/// an object that is filtered out but still mirrored is removed. A null argument throws
		/// before the try.
		/// </summary>
		void UpdateNodes(IEnumerable<Guid> objectGuids, bool bForce)
		{
			if (objectGuids == null)
				throw new ArgumentNullException("objectGuids");

			try
			{
				foreach (Guid objectGuid in objectGuids)
				{
					bool bDisplayObject = CheckDisplayObject(objectGuid);
					ObjectNode objNode = GetObjectNode(objectGuid);
					IProjectModelNode pmNode = (_projectModel != null ? _projectModel.GetNode(objectGuid) : null);

					if (objNode != null && !bDisplayObject && pmNode != null)
						RemovePMNode(pmNode, true);

					else if (objNode == null && bDisplayObject && pmNode != null)
					{
						// Make sure object node has been added consistently, if not it will be added in the appropriate place when its parent node is added.
						IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(pmNode.ProjectHandle, pmNode.ObjectGuid);
						// A newly visible node is added only when its project-model parent matches
						// the stub's stored parent, with Guid.Empty meaning top level.
						if ((pmNode.ParentNode != null && pmNode.ParentNode.ObjectGuid == objStub.ParentObjectGuid)
								|| (pmNode.ParentNode == null && Guid.Empty == objStub.ParentObjectGuid))
							AddPMNode(pmNode, true, true);
					}

					else if (objNode != null)
					{
						if (bForce)
							RaiseChanged(new TreeTableModelEventArgs(objNode.Parent, objNode.Index, objNode));
						else
							_pendingUpdates.Add(objectGuid);
					}

					else if (Guid.Empty.Equals(objectGuid))
					{
						// The root node is not associated to an object node, so notify changes of the top-level node manually
						if (bForce)
							RaiseChanged(new TreeTableModelEventArgs(null, 0, _topLevelNode));
						else
							_pendingUpdates.Add(objectGuid);
					}
				}
			}
			catch {}
		}

		/// <summary>
		/// Drains the queue with bForce set, so queued GUIDs are redrawn instead of re-queued. The
		/// queue is emptied in finally even if processing fails.
		/// </summary>
		public void ProcessQueuedNodesToUpdate()
		{
			if (_pendingUpdates.Count > 0)
			{
				try
				{
					RaiseBeginLengthyOperation();
					UpdateNodes(_pendingUpdates, true);
				}
				finally
				{
					_pendingUpdates.Clear();
					RaiseEndLengthyOperation();
				}
			}
		}
		
		/// <summary>
		/// Places the serialized nodes on the clipboard as a byte array and also writes them to the
		/// temp file named by GetClipboardFileName, which Paste reads as a fallback.
		/// </summary>
		public void Copy(ObjectNode[] nodes)
		{
			if (_bReadOnly)
				return;

			if (nodes == null)
				throw new ArgumentNullException("nodes");

			using (ChunkedMemoryStream ms = new ChunkedMemoryStream())
			{
				_projectModel.CopyToStream(ObjectNodesToPMNodes(nodes), ms, false, true);
				byte[] buf = ms.ToArray();
				Clipboard.SetDataObject(buf);
				File.WriteAllBytes(GetClipboardFileName(), buf);
			}
		}

		/// <summary>
		/// Any byte array on the clipboard counts as pasteable content. Clipboard access exceptions
		/// make the result false.
		/// </summary>
		public bool CanPaste
		{
			get
			{
				try
				{
					IDataObject data = Clipboard.GetDataObject();
					return !_bReadOnly && data != null && data.GetDataPresent(typeof(byte[]));
				}
				catch
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Pastes under the given node, or at the root when it is null, and reports an effect when
		/// the project's last-change time moved. The flag is set even when an exception escapes,
		/// and the exception is then rethrown.
		/// </summary>
		public void Paste(ObjectNode newRootNode, out bool bHasBeenEffective)
		{
			DateTime timeStart = APEnvironment.ObjectMgr.GetLastChange(GetEffectiveProjectHandle());
			try
			{
				IDataObject data = Clipboard.GetDataObject();
				if (!_bReadOnly && data != null && data.GetDataPresent(typeof(byte[])))
				{
					IProjectModelNode pmNewRootNode = newRootNode != null ? GetPMNode(newRootNode.ObjectGuid) : null;

					byte[] buf = (byte[])data.GetData(typeof(byte[]));
					if (buf != null)
					{
						using (ChunkedMemoryStream ms = new ChunkedMemoryStream(buf))
						{
							bool bPasteFailed;
							_projectModel.PasteFromStream(pmNewRootNode, ms, false, out bPasteFailed);
						}
					}
					else if (File.Exists(GetClipboardFileName()))
					{
						using (FileStream ms = File.OpenRead(GetClipboardFileName()))
						{
							bool bPasteFailed;
							_projectModel.PasteFromStream(pmNewRootNode, ms, false, out bPasteFailed);
						}
					}
				}
				
				DateTime timeEnd = APEnvironment.ObjectMgr.GetLastChange(GetEffectiveProjectHandle());
				bHasBeenEffective = timeStart != timeEnd;
			}
			catch
			{
				DateTime timeEnd = APEnvironment.ObjectMgr.GetLastChange(GetEffectiveProjectHandle());
				bHasBeenEffective = timeStart != timeEnd;
				throw;
			}
		}

		/// <summary>
		/// The tree is not edited here; it changes only through the project model's NodeRemoved
		/// handler.
		/// </summary>
		public void Delete(ObjectNode[] nodes)
		{
			if (_bReadOnly)
				return;

			if (nodes == null)
				throw new ArgumentNullException("nodes");
			
			_projectModel.Remove(ObjectNodesToPMNodes(nodes));
		}
		
		/// <summary>
		/// Consulted only by Refill, so it must be set before Refill runs to have any effect.
		/// </summary>
		internal IProjectModelProvider ProjectModelProvider { get; set; }

		internal IProjectModel ProjectModel
		{
			get { return _projectModel; }
		}

		/// <summary>
		/// Prefers the comparer of an IProjectModel3, and falls back to the default comparer owned
		/// by this model when there is no project model or it supplies none.
		/// </summary>
		internal IProjectModelNodeComparer NodeComparer
		{
			get
			{
				IProjectModel3 projectModel3 = _projectModel as IProjectModel3;
				IProjectModelNodeComparer comparer = projectModel3 != null ? projectModel3.NodeComparer : null;
				if(comparer == null)
					comparer = _defaultNodeComparer;
				return comparer;
			}
		}

		public ITreeTableNode HoveredNode
		{
			get { return _hoveredNode; }
		}

		/// <summary>
		/// Compares by reference and returns true only on an actual change.
		/// </summary>
		public bool SetHoveredNode(ITreeTableNode hoveredNode)
		{
			if (!ReferenceEquals(hoveredNode, _hoveredNode))
			{
				_hoveredNode = hoveredNode;
				return true;
			}
			return false;
		}

		#region Events
		
		/// <summary>
		///   Occurs when an event is started, which takes longer than a specific time.
		/// </summary>
		public event EventHandler BeginLengthyOperation;
		
		/// <summary>
		///   Occurs when an event has ended and takes longer than a specific time.
		/// </summary>
		public event EventHandler EndLengthyOperation;
		/// <summary>
		/// Begin and End pairs nest; Refill, Clear, Sort and the undo handlers raise them inside
		/// one another, so listeners see nested pairs.
		/// </summary>
		public void RaiseBeginLengthyOperation()
		{
			if (this.BeginLengthyOperation != null)
				BeginLengthyOperation(this, EventArgs.Empty);
		}

		public void RaiseEndLengthyOperation()
		{
			if (this.EndLengthyOperation != null)
				EndLengthyOperation(this, EventArgs.Empty);
		}

		/// <summary>
		///   Occurs before <see cref="TreeTableModel" /> is refilled.
		/// </summary>
		public event EventHandler BeforeRefill;

		/// <summary>
		///   Raises the <see cref="BeforeRefill" /> event.
		/// </summary>
		void RaiseBeforeRefill()
		{
			if (BeforeRefill != null)
				BeforeRefill(this, EventArgs.Empty);
		}

		/// <summary>
		/// Raised from Refill's finally block, even when Refill returned early or threw.
		/// </summary>
		public event EventHandler AfterRefill;

		void RaiseAfterRefill()
		{
			if (AfterRefill != null)
				AfterRefill(this, EventArgs.Empty);
		}
		
		/// <summary>
		/// Raised for additions from the NodeAdded handler and from UpdateNodes, but not during
		/// Refill or when a moved node is re-added.
		/// </summary>
		public event ObjectNodeEventHandler ObjectNodeAdded;

		void RaiseObjectNodeAdded(ObjectNodeEventArgs e)
		{
			if (ObjectNodeAdded != null)
				ObjectNodeAdded(this, e);
		}

		/// <summary>
		/// Raised once per immediate Sort call and once per ProcessQueuedNodesToSort batch.
		/// </summary>
		public event EventHandler BeforeSort;

		void RaiseBeforeSort()
		{
			if (BeforeSort != null)
				BeforeSort(this, EventArgs.Empty);
		}

		/// <summary>
		///   Occurs after <see cref="TreeTableModel" /> was sorted.
		/// </summary>
		public event EventHandler AfterSort;
		
		void RaiseAfterSort()
		{
			if (AfterSort != null)
				AfterSort(this, EventArgs.Empty);
		}

		#endregion

		#region Helper members

		/// <summary>
		/// Maps by GUID through the project model. An entry is null for a node the model does not
		/// know, and a null array gives null.
		/// </summary>
		IProjectModelNode[] ObjectNodesToPMNodes(ObjectNode[] nodes)
		{
			return nodes != null ? Array.ConvertAll(nodes, node => GetPMNode(node.ObjectGuid)) : null;
		}
		
		#endregion

		#region Event handlers for IMetaObjectManager

		/// <summary>
		/// Follows the primary project only when no fixed project is bound, that is, when the
		/// stored handle is negative.
		/// </summary>
		void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (_nProjectHandle < 0)
				Refill();
		}

		/// <summary>
		/// Key of the build property read by UpdateExcludeFromBuildInformation.
		/// </summary>
		static readonly Guid GUID_BUILDPROPERTY = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");

		/// <summary>
		/// Duplicate notifications are ignored. The exclusion cache is refreshed before the node is
		/// built.
		/// </summary>
		void OnProjectModelNodeAdded(object sender, ProjectModelNodeEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException("e");
			if (e.Node == null)
				throw new ArgumentException("e.Node is null.");

			if (GetObjectNode(e.Node.ObjectGuid) != null)
				return; // Has already been added.
			
			UpdateExcludeFromBuildInformation(e.Node.ProjectHandle, e.Node.ObjectGuid);

			AddPMNode(e.Node, true, true);
		}

		/// <summary>
		/// Refreshes the cache first; an object that no longer exists is dropped from the exclusion
		/// set.
		/// </summary>
		void OnProjectModelNodeRemoved(object sender, ProjectModelNodeEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException("e");
			if (e.Node == null)
				throw new ArgumentException("e.Node is null.");

			UpdateExcludeFromBuildInformation(e.Node.ProjectHandle, e.Node.ObjectGuid);

			RemovePMNode(e.Node, true);
		}

		/// <summary>
		/// A loaded node only needs a redraw, so it is queued rather than drawn now.
		/// </summary>
		void OnProjectModelNodeLoaded(object sender, ProjectModelNodeEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException("e");
			if (e.Node == null)
				throw new ArgumentException("e.Node is null.");

			_pendingUpdates.Add(e.Node.ObjectGuid);
		}

		/// <summary>
		/// Queues every descendant, depth first, for a redraw.
		/// </summary>
		void RecursivelyUpdateChildNodes(IProjectModelNode node)
		{
			foreach (IProjectModelNode child in node.GetChildNodes())
			{
				_pendingUpdates.Add(child.ObjectGuid);
				RecursivelyUpdateChildNodes(child);
			}
		}

		/// <summary>
		/// Queues a redraw of the node, and of all its descendants when its exclusion flag changed.
		/// A node whose structured-view node keeps ordered subobjects has its direct children
		/// re-sorted, which is deferred inside an undo bracket.
		/// </summary>
		void OnProjectModelNodeModified(object sender, ProjectModelNodeEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException("e");
			if (e.Node == null)
				throw new ArgumentException("e.Node is null.");
			
			_pendingUpdates.Add(e.Node.ObjectGuid);

			if (UpdateExcludeFromBuildInformation(e.Node.ProjectHandle, e.Node.ObjectGuid))
				RecursivelyUpdateChildNodes(e.Node);

			if (e.Node.SVNode.OrderedSubObjects)
			{
				ITreeTableNode objNode = GetObjectNode(e.Node.ObjectGuid);
				if (objNode != null)
					Sort(objNode, false);
			}
		}

		/// <summary>
		/// The re-added node raises no ObjectNodeAdded, so listeners see a move only as tree
		/// removal and insertion events.
		/// </summary>
		void OnProjectModelNodeMoved(object sender, ProjectModelNodeEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException("e");
			if (e.Node == null)
				throw new ArgumentException("e.Node is null.");

			RemovePMNode(e.Node, true);
			/*
			 * Sort is called inside AddPMNode
			 * If sort _before_ method AddPMNode, then a dangling ObjectNode is left in the model
			 */
			AddPMNode(e.Node, true, false);
		}

		/// <summary>
		/// Queues the parent's non-recursive sort directly in _pendingSorts, bypassing Sort. It
		/// therefore runs only at the next ProcessQueuedNodesToSort, even outside an undo bracket.
		/// </summary>
		void OnProjectModelNodeRenamed(object sender, ProjectModelNodeEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException("e");
			if (e.Node == null)
				throw new ArgumentException("e.Node is null.");

			_pendingUpdates.Add(e.Node.ObjectGuid);

			// Queue the sort, because the project model has already changed the names of the sub nodes of project model node pmNode (if it's a base node with a corresponding "logical" structured view)
			if (e.Node.ParentNode != null)
				_pendingSorts[e.Node.ParentNode.ObjectGuid] = false;
			else
				_pendingSorts[Guid.Empty] = false;
		}

		/// <summary>
		/// Only the top-level node is redrawn after a save.
		/// </summary>
		void OnProjectSaved(object sender, ProjectSavedEventArgs e)
		{
			if (_topLevelNode != null)
			{
				RaiseChanged(new TreeTableModelEventArgs(_topLevelNode.Parent, _topLevelNode.Index, _topLevelNode));
			}
		}

		/// <summary>
		/// Changes reported for other projects are ignored; matching ones are queued for redraw.
		/// </summary>
		void OnMessageIndicatorServiceObjectChanged(object sender, MessageIndicatorServiceObjectChangedEventArgs e)
		{
			if (e.ProjectHandle == GetEffectiveProjectHandle())
				_pendingUpdates.Add(e.ObjectGuid);
		}

		#endregion

		/// <summary>
		/// A fixed name in the user's temp folder, shared by every instance, so the latest Copy
		/// overwrites it.
		/// </summary>
		string GetClipboardFileName()
		{
			return Path.Combine(Path.GetTempPath(), "ProjectModelClipboard");
		}

		INavigatorControl _control;
		/// <summary>
		/// Starts at -2, so GetEffectiveProjectHandle yields -1 and Sort does nothing until
		/// SetContent stores a handle.
		/// </summary>
		int _nProjectHandle = -2;
		Guid _structuredViewGuid;
		NavigatorControlFilterCallback _callback;
		object _callbackData;
		NavigatorRenderingCallback _renderingCallback;
		object _renderingCallbackData;
		bool _bReadOnly;
		TopLevelNode _topLevelNode;
		bool _bCheckableNodes;
		DefaultProjectModelNodeComparer _defaultNodeComparer = new DefaultProjectModelNodeComparer();

		IProjectModel _projectModel;
		/// <summary>
		/// GUID-to-ObjectNode lookup for every mirrored node, filled by AddPMNode and emptied by
		/// RemovePMNode and Clear.
		/// </summary>
		LDictionary<Guid, ObjectNode> _objectNodes = new LDictionary<Guid, ObjectNode>();

		/// <summary>
		/// GUIDs awaiting a redraw through ProcessQueuedNodesToUpdate.
		/// </summary>
		LHashSet<Guid> _pendingUpdates = new LHashSet<Guid>();
		/// <summary>
		/// Deferred sorts: GUID of the node, or Guid.Empty for the top-level node, mapped to its
		/// recursive flag.
		/// </summary>
		LDictionary<Guid, bool> _pendingSorts = new LDictionary<Guid, bool>();
		/// <summary>
		/// Cache of objects whose local exclude-from-build flag was last read as set.
		/// </summary>
		LHashSet<Guid> _explicitlyExcludedFromBuild = new LHashSet<Guid>();
		ITreeTableNode _hoveredNode;
		IUndoManager2 _undoMgr;
		/// <summary>
		/// True between an undo manager's before and after events; while set, Sort only queues.
		/// </summary>
		bool _bDuringCompoundOperation = false;
		NavigatorRenderingCallback[] _extendedRenderingCallbacks;
		NavigatorControlFilterCallback[] _extendedFilterCallbacks;
		NavigatorIconCallback[] _extendedIconCallbacks;
		NavigatorProjectRenderingCallback[] _projectRenderingCallbacks;
		NavigatorActionButtonCallback[] _actionButtonCallbacks;
		/// <summary>
		/// One service instance shared by all models of this type.
		/// </summary>
		static MessageIndicatorService s_messageIndicatorService = new MessageIndicatorService();
	}
}
