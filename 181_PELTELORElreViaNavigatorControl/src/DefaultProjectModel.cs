/*
 * Adapts a structured view to the project model interface by wrapping each view node in a new
 * DefaultProjectModelNode. Lookups, enumeration and copy/paste are forwarded to the view, while
 * removal goes through the project structure found from the first node's project handle. The
 * view's six node events are re-raised as ProjectModelNodeEventArgs from construction until
 * Dispose. Each call hands out fresh wrappers, so the same view node can appear as several
 * distinct wrapper objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
	public class DefaultProjectModel : IProjectModel, IDisposable
	{
		private IStructuredView _structuredView;
		/// <summary>
		/// Passed as the reader identifier to IStructuredView2.PasteFromStream; the plain
		/// IStructuredView paste call takes no such argument.
		/// </summary>
		private static readonly Guid GUID_BINARYARCHIVEREADER = new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}");
		
		/// <summary>
		/// Subscribes to all six view events at once, so events flow from the moment the model
		/// exists; being internal, only this assembly can create one.
		/// </summary>
		internal DefaultProjectModel(IStructuredView structuredView)
		{
			this._structuredView = structuredView;
			this._structuredView.NodeAdded += new SVNodeEventHandler(this.OnNodeAdded);
			this._structuredView.NodeRemoved += new SVNodeEventHandler(this.OnNodeRemoved);
			this._structuredView.NodeLoaded += new SVNodeEventHandler(this.OnNodeLoaded);
			this._structuredView.NodeModified += new SVNodeModifiedEventHandler(this.OnNodeModified);
			this._structuredView.NodeMoved += new SVNodeMovedEventHandler(this.OnNodeMoved);
			this._structuredView.NodeRenamed += new SVNodeRenamedEventHandler(this.OnNodeRenamed);
		}

		public void Dispose()
		{
			// Removing freshly built delegates works because delegate equality compares target and
			// method, not instance.
			this._structuredView.NodeAdded -= new SVNodeEventHandler(this.OnNodeAdded);
			this._structuredView.NodeRemoved -= new SVNodeEventHandler(this.OnNodeRemoved);
			this._structuredView.NodeLoaded -= new SVNodeEventHandler(this.OnNodeLoaded);
			this._structuredView.NodeModified -= new SVNodeModifiedEventHandler(this.OnNodeModified);
			this._structuredView.NodeMoved -= new SVNodeMovedEventHandler(this.OnNodeMoved);
			this._structuredView.NodeRenamed -= new SVNodeRenamedEventHandler(this.OnNodeRenamed);
			// From here on _structuredView is null, so any later call on the model, a second
			// Dispose included, throws NullReferenceException.
			this._structuredView = null;

		}
		/// <summary>
		/// Returns null when the view has no node with this GUID; otherwise a new wrapper on every
		/// call, so two results for one GUID are different objects.
		/// </summary>
		public IProjectModelNode GetNode(Guid objectGuid)
		{
			ISVNode node = this._structuredView.GetNode(objectGuid);
			IProjectModelNode pMNode = node != null ? new DefaultProjectModelNode(node) : null;
			return pMNode;
		}
		/// <summary>
		/// Runs lazily and yields only the view's top-level Children; deeper levels come from
		/// GetChildNodes on each wrapper.
		/// </summary>
		public IEnumerable<IProjectModelNode> GetNodes()
		{
			foreach (ISVNode node in this._structuredView.Children)
			{
				DefaultProjectModelNode pMNode = new DefaultProjectModelNode(node);
				yield return pMNode;
			}
		}

		public void CopyToStream(IProjectModelNode[] nodes, Stream stream, bool drag, bool recursive)
		{
			// Every element of nodes must be non-null, since the converter reads pmNode.SVNode
			// from each one.
			ISVNode[] svNodes = Array.ConvertAll<IProjectModelNode, ISVNode>(nodes, delegate(IProjectModelNode pmNode) { return pmNode.SVNode; });
			_structuredView.CopyToStream(svNodes, stream, recursive);
		}

		public void PasteFromStream(IProjectModelNode destinationNode, Stream stream, bool drop, out bool objectsWereSkipped)
		{
			// A null destination is handed to the view as a null node.
			ISVNode destinationSVNode = destinationNode != null ? destinationNode.SVNode : null;

			objectsWereSkipped = false;
			
			// Only a view that also implements IStructuredView2 can report skipped objects; the
			// fallback call below leaves objectsWereSkipped false.
			if (_structuredView is IStructuredView2) 
			{
				// An out parameter cannot be captured by an anonymous method, so this local
				// collects the flag and is copied out after the paste returns.
				bool objectsWereSkippedLocal = false;

				((IStructuredView2)_structuredView).PasteFromStream (destinationSVNode, stream, GUID_BINARYARCHIVEREADER, null, null, 
						delegate (object sender, StructuredViewPasteSkipEventArgs args) { 
							// Called for a skipped object; one call is enough to set the flag.
							objectsWereSkippedLocal = true;
							});

				objectsWereSkipped = objectsWereSkippedLocal;				
				return;
			}

			_structuredView.PasteFromStream(destinationSVNode, stream, null, null);
		}

		public void Remove(IProjectModelNode[] nodes)
		{
			if (nodes == null || nodes.Length == 0)
				return;

			// The structure comes from the first node's ProjectHandle only, so every node in the
			// array is searched for in that project's structure.
			IProjectStructure structure = APEnvironment.ObjectMgr.GetProjectStructure(nodes[0].ProjectHandle);

			List<IPSNode> psNodes = new List<IPSNode>(nodes.Length);

			foreach (IProjectModelNode node in nodes) {
				// Nodes not found in the structure are dropped instead of causing an error.
				IPSNode psNode = structure.FindNode(node.ObjectGuid, true);
				if (psNode != null)
					psNodes.Add(psNode);
			}

			// Still called when none of the nodes were found, with an empty array.
			structure.RemoveNodes(psNodes.ToArray());
		}

		public event EventHandler<ProjectModelNodeEventArgs> NodeAdded;

		public event EventHandler<ProjectModelNodeEventArgs> NodeRemoved;

		public event EventHandler<ProjectModelNodeEventArgs> NodeLoaded;

		public event EventHandler<ProjectModelNodeEventArgs> NodeModified;

		public event EventHandler<ProjectModelNodeEventArgs> NodeMoved;

		public event EventHandler<ProjectModelNodeEventArgs> NodeRenamed;

		private void OnNodeAdded(object sender, SVNodeEventArgs e)
		{
			// Copying the event to a local before the null check means a handler removed between
			// the check and the call cannot cause a null invocation, and the wrapper is only built
			// when someone listens; the other five handlers follow the same pattern.
			EventHandler<ProjectModelNodeEventArgs> nodeAdded = this.NodeAdded;
			if (nodeAdded != null)
			{
				IProjectModelNode node = new DefaultProjectModelNode(e.Node);
				ProjectModelNodeEventArgs eventArgs = new ProjectModelNodeEventArgs(node);
				nodeAdded(this, eventArgs);
			}
		}

		private void OnNodeRemoved(object sender, SVNodeEventArgs e)
		{
			EventHandler<ProjectModelNodeEventArgs> nodeRemoved = this.NodeRemoved;
			if (nodeRemoved != null)
			{
				IProjectModelNode node = new DefaultProjectModelNode(e.Node);
				ProjectModelNodeEventArgs eventArgs = new ProjectModelNodeEventArgs(node);
				nodeRemoved(this, eventArgs);
			}
		}

		private void OnNodeLoaded(object sender, SVNodeEventArgs e)
		{
			EventHandler<ProjectModelNodeEventArgs> nodeLoaded = this.NodeLoaded;
			if (nodeLoaded != null)
			{
				IProjectModelNode node = new DefaultProjectModelNode(e.Node);
				ProjectModelNodeEventArgs eventArgs = new ProjectModelNodeEventArgs(node);
				nodeLoaded(this, eventArgs);
			}
		}

		private void OnNodeModified(object sender, SVNodeModifiedEventArgs e)
		{
			EventHandler<ProjectModelNodeEventArgs> nodeModified = this.NodeModified;
			if (nodeModified != null)
			{
				IProjectModelNode node = new DefaultProjectModelNode(e.Node);
				ProjectModelNodeEventArgs eventArgs = new ProjectModelNodeEventArgs(node);
				nodeModified(this, eventArgs);
			}
		}

		private void OnNodeMoved(object sender, SVNodeMovedEventArgs e)
		{
			EventHandler<ProjectModelNodeEventArgs> nodeMoved = this.NodeMoved;
			if (nodeMoved != null)
			{
				IProjectModelNode node = new DefaultProjectModelNode(e.Node);
				ProjectModelNodeEventArgs eventArgs = new ProjectModelNodeEventArgs(node);
				nodeMoved(this, eventArgs);
			}
		}

		private void OnNodeRenamed(object sender, SVNodeRenamedEventArgs e)
		{
			EventHandler<ProjectModelNodeEventArgs> nodeRenamed = this.NodeRenamed;
			if (nodeRenamed != null)
			{
				IProjectModelNode node = new DefaultProjectModelNode(e.Node);
				ProjectModelNodeEventArgs eventArgs = new ProjectModelNodeEventArgs(node);
				nodeRenamed(this, eventArgs);
			}
		}
	}
}
