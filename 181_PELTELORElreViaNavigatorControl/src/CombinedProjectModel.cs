namespace PELTELOR.ElreVia.NavigatorControl
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;

	using PELTELOR.ElreVia.Composer;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Refactoring;

	/// <summary>
	///  A project model of the different node types which can be shown in the Project Structure.
	/// </summary>
	public class CombinedProjectModel : IProjectModel, IDisposable
	{
		/// <summary>
		/// GUID of the standard PSBinArchiveReader pipe.
		/// </summary>
		private static readonly Guid GUID_BINARYARCHIVEREADER = new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}");
		/// <summary>
		/// Null once Dispose has run; every public member checks this and then does nothing or
		/// returns an empty result.
		/// </summary>
		private IProjectStructure _projectStructure;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="projectHandle">Handle of the project for which this ProjectModel is created.</param>
		public CombinedProjectModel(int projectHandle)
		{
			_projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(projectHandle);

			// TransactionCompleted exists only on IProjectStructure2, so add, remove, move, modify
			// and rename events are raised only when the structure implements it.
			IProjectStructure2 projectStructure2 = _projectStructure as IProjectStructure2;
			if (projectStructure2 != null)
			{
				projectStructure2.TransactionCompleted += this.OnTransactionCompleted;
			}
			// ObjectLoaded is a global ObjectMgr event, not tied to this project's handle; Dispose
			// must unsubscribe it or the manager keeps this model alive.
			APEnvironment.ObjectMgr.ObjectLoaded += this.OnObjectLoaded;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		public void Dispose()
		{
			IProjectStructure2 projectStructure2 = _projectStructure as IProjectStructure2;
			if (projectStructure2 != null)
			{
				projectStructure2.TransactionCompleted -= this.OnTransactionCompleted;
			}
			APEnvironment.ObjectMgr.ObjectLoaded -= this.OnObjectLoaded;

			_projectStructure = null;
		}

		/// <summary>
		/// Returns the node with the specified guid.
		/// </summary>
		/// <param name="objectGuid">Guid of the node to retrieve.</param>
		public IProjectModelNode GetNode(Guid objectGuid)
		{
			// Returns a new wrapper on every call, so two results for the same guid are not
			// reference-equal; compare by ObjectGuid.
			IPSNode psNode = _projectStructure != null ? _projectStructure.FindNode(objectGuid, true) : null;
			CombinedProjectModelNode result = psNode != null ? new CombinedProjectModelNode(psNode) : null;
			return result;
		}

		/// <summary>
		/// Returns the top level (root) nodes of this model.
		/// </summary>
		public IEnumerable<IProjectModelNode> GetNodes()
		{
			if (_projectStructure != null)
			{
				return _projectStructure.GetNodes().Select(psNode => new CombinedProjectModelNode(psNode));
			}

			return new CombinedProjectModelNode[0];
		}

		/// <summary>
		/// Copies the given node(s) to the given stream.
		/// </summary>
		/// <param name="nodes">The nodes to be copied.</param>
		/// <param name="stream">The stream.</param>
		/// <param name="drag">If this call is a drag action.</param>
		/// <param name="recursive">Specifies whether child nodes should be copied recursively.</param>
		public void CopyToStream(IProjectModelNode[] nodes, Stream stream, bool drag, bool recursive)
		{
			if (_projectStructure == null)
			{
				return;
			}
			
			// FindNode can return null for a guid that no longer exists, and such entries are
			// passed on to CopyToStream unchanged.
			IPSNode[] psNodes = nodes.Select(pmNode => _projectStructure.FindNode(pmNode.ObjectGuid, true)).ToArray();

			_projectStructure.CopyToStream(psNodes, stream, recursive);
		}

		/// <summary>
		/// Pastes the content of a stream.
		/// </summary>
		/// <param name="destinationNode">The IProjectModelNode into which the given nodes are to be pasted.</param>
		/// <param name="stream">The stream where the nodes are copied from.</param>
		/// <param name="drop">If this call is a drag action, i.e. whether objects of a stream are pasted into a
		/// Navigator and therefore source and target objects are the same instances.</param>
		/// <param name="objectsWereSkipped">Whether objects were skipped during the paste operation, e.g. if new variants were added during
		/// a paste into the PlcLogicProject.</param>
		public void PasteFromStream(IProjectModelNode destinationNode, Stream stream, bool drop, out bool objectsWereSkipped)
		{
			objectsWereSkipped = false;

			if (_projectStructure == null)
			{
				return;
			}

			// A null destination is passed on as null (paste at the top).
			IPSNode destinationPSNode = null;
			if (destinationNode != null)
			{
				destinationPSNode = _projectStructure.FindNode(destinationNode.ObjectGuid, true);
			}

			bool objectsWereSkippedLocal = false;

			// The last argument is called once per skipped object; the flag is collected in a
			// local because a lambda cannot capture an out parameter.
			_projectStructure.PasteFromStream(
				stream,
				GUID_BINARYARCHIVEREADER,
				destinationPSNode,
				null,
				(sender, e) => { objectsWereSkippedLocal = true; });

			objectsWereSkipped = objectsWereSkippedLocal;
		}

		/// <summary>
		/// Removes the given node(s) (and their children) of the project model.
		/// </summary>
		public void Remove(IProjectModelNode[] nodes)
		{
			if (_projectStructure == null)
			{
				return;
			}

			// Empty or null input returns before any lookup, so RemoveNodes is never called with
			// an empty array.
			if (nodes == null || nodes.Length == 0)
			{
				return;
			}

			IPSNode[] psNodes = nodes.Select(pmNode => _projectStructure.FindNode(pmNode.ObjectGuid, true)).ToArray();

			_projectStructure.RemoveNodes(psNodes);
		}

		/// <summary>
		/// Raised after a new node has been added to the model.
		/// </summary>
		public event EventHandler<ProjectModelNodeEventArgs> NodeAdded;

		/// <summary>
		/// Raised after a node has been removed from the model.
		/// </summary>
		public event EventHandler<ProjectModelNodeEventArgs> NodeRemoved;

		/// <summary>
		/// Raised after new objects have been loaded into the project, that need to be shown in the model.
		/// </summary>
		public event EventHandler<ProjectModelNodeEventArgs> NodeLoaded;

		/// <summary>
		/// Raised after a node of the model has been modified.
		/// </summary>
		public event EventHandler<ProjectModelNodeEventArgs> NodeModified;

		/// <summary>
		/// Raised after a node of the model has been moved to a new location in the model.
		/// </summary>
		public event EventHandler<ProjectModelNodeEventArgs> NodeMoved;


		/// <summary>
		/// Raised after a node of the model has been renamed.
		/// </summary>
		public event EventHandler<ProjectModelNodeEventArgs> NodeRenamed;

		/// <summary>
		/// Changes are handled in the order the transaction lists them, and each handler is checked
		/// for null so no event arguments are built when nobody listens.
		/// </summary>
		private void OnTransactionCompleted(object sender, PSChangedEventArgs e)
		{
			foreach (var change in e.Changes)
			{
				switch (change.Action)
				{
					case PSChangeAction.Add:
						if (NodeAdded != null)
						{
							// Top-down order means a parent is reported as added before its
							// children, so listeners can attach each child under a parent they
							// already know.
							foreach (var eventArgs in CreateProjectModelNodeEventArgsRecursivelyTopDown(change.AffectedNode))
							{
								NodeAdded(this, eventArgs);
							}
						}
						break;

					case PSChangeAction.Modify:
						if (NodeModified != null)
						{
							var eventArgs = CreateProjectModelNodeEventArgs(change.AffectedNode);
							NodeModified(this, eventArgs);
						}
						break;

					case PSChangeAction.Move:
						if (NodeMoved != null)
						{
							var eventArgs = CreateProjectModelNodeEventArgs(change.AffectedNode);
							NodeMoved(this, eventArgs);
						}
						break;

					case PSChangeAction.Remove:
						if (NodeRemoved != null)
						{
							// Bottom-up order means children are reported as removed before their
							// parent. The change is delivered after the transaction, so this
							// relies on the removed node's children still being reachable.
							foreach (var projectModelNodeEventArgs in CreateProjectModelNodeEventArgsRecursivelyBottomUp(change.AffectedNode))
							{
								NodeRemoved(this, projectModelNodeEventArgs);
							}
						}
						break;

					case PSChangeAction.Rename:
						if (NodeRenamed != null)
						{
							var eventArgs = CreateProjectModelNodeEventArgs(change.AffectedNode);
							NodeRenamed(this, eventArgs);
						}
						break;
				}
			}
		}

		private void OnObjectLoaded(object sender, ObjectEventArgs e)
		{
			if (NodeLoaded != null && _projectStructure != null)
			{
				// The guid may belong to another project or to no node; FindNode can then return
				// null, and such loads are not reported by this model.
				var psNode = _projectStructure.FindNode(e.ObjectGuid, true);
				if (psNode != null)
				{
					var eventArgs = CreateProjectModelNodeEventArgs(psNode);
					NodeLoaded(this, eventArgs);
				}
			}
		}

		private ProjectModelNodeEventArgs CreateProjectModelNodeEventArgs(IPSNode psNode)
		{
			CombinedProjectModelNode projectModelNode = new CombinedProjectModelNode(psNode);
			ProjectModelNodeEventArgs eventArgs = new ProjectModelNodeEventArgs(projectModelNode);
			return eventArgs;
		}
		
		/// <summary>
		/// Breadth-first walk. Each node's children are queued before the node is yielded, so it
		/// runs lazily, level by level. Example: A with children B and C, and B with child D,
		/// yields A, B, C, D.
		/// </summary>
		private IEnumerable<ProjectModelNodeEventArgs> CreateProjectModelNodeEventArgsRecursivelyTopDown(IPSNode psNode)
		{
			if (psNode != null)
			{
				var queue = new Queue<IPSNode>();
				queue.Enqueue(psNode);

				while (queue.Count > 0)
				{
					IPSNode node = queue.Dequeue();
					foreach (IPSNode childNode in node.GetNodes())
					{
						queue.Enqueue(childNode);
					}
					yield return CreateProjectModelNodeEventArgs(node);
				}
			}
		}
		
		private IEnumerable<ProjectModelNodeEventArgs> CreateProjectModelNodeEventArgsRecursivelyBottomUp(IPSNode psNode)
		{
			// Reverse buffers the whole walk first, so the tree is read completely before the
			// first event is raised. Example: A, B, C, D becomes D, C, B, A.
			return CreateProjectModelNodeEventArgsRecursivelyTopDown(psNode).Reverse();
		}
	}
}
