/*
 * Builds and tracks the file-limit part of a diff tree for a parent content provider. GetTree puts
 * a FileLimitRootDiffNode under the caller's tree and lets TreeBuilderFactory add children for the
 * concrete file limit. Accepted changes go into this class's own modifications table, and Finish
 * writes them into whatever object the caller passes. AcceptSingle can replace the whole subtree
 * only after Parent was set to a provider that exposes ParentViewer.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.SnippetContext;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider
{
	/// <summary>
	/// Snippet provider for file-limit subtrees, identified by its type guid.
	/// </summary>
	[TypeGuid("{C4E325A6-D497-4B80-9E70-BBF0AB58B06B}")]
	internal sealed class FileLimitDiffContentProvider : IDiffGenericSnippetProvider, IDiffGenericContentProviderBase
	{
		private IDiffGenericContentProviderBase _parent;

		private readonly IDiffGenericModificationsTable _modifications;

		public FileLimitDiffContentProvider()
		{
			// Each instance owns its table, so its changes stay separate from the parent's until
			// both are assigned.
			_modifications = APEnvironment.CreateDiffModificationsTable();
		}

		private System.Drawing.Icon GetIcon(string stIconName)
		{
			return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), string.Format("PELTELOR.ElreVia.VisualElem.Resources.{0}.ico", stIconName));
		}

		#region IDiffGenericContentProviderBase Members

		public IDiffGenericContentProviderBase Parent
		{
			get { return _parent; }
			set { _parent = value; }
		}

		public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
		{
			// The context must implement IFileLimitDiffGenericSnippetContext, or this cast throws.
			IFileLimit fileLimit = ((IFileLimitDiffGenericSnippetContext)ctx).FileLimit;
			FileLimitRootDiffNode root = new FileLimitRootDiffNode(this, fileLimit);

			ITreeBuilder builder = TreeBuilderFactory.Instance.CreateInstance(fileLimit);
			if (builder != null)
			{
				// This provider is passed in instead of an assignment description, so built child
				// nodes refer back to it.
				builder.AddChildNodes(root, null, this);
			}
			return root;
		}

		public void Finish(IObject obj, bool commit)
		{
			// The object is only changed when committing with recorded modifications.
			if (!commit || !IsDirty()) { return; }
			_modifications.AssignModifications(obj);
		}
		#endregion

		#region IDiffGenericModificationVerifier Members

		public bool CanAcceptSingle(IDiffGenericNodePair selection)
		{
			// A file limit present on only one side cannot be accepted alone.
			if (selection.Left == null || selection.Right == null)
			{ return false; }

			// The root node may always be accepted, as may any pair where both sides hold simple
			// values; every other pair is refused.
			if (selection.Left is IDiffGenericNodeWithAttribute && 
				((IDiffGenericNodeWithAttribute)selection.Left).HasAttribute(NodeUtilities.ATTRIBUTE_FILE_LIMIT_ROOT_NODE))
			{ return true; }
			if (selection.Left is IDiffGenericNodeWithSimpleValue && 
				selection.Right is IDiffGenericNodeWithSimpleValue)
			{ return true; }
			else
			{ return false; }
		}

		public bool AcceptSingle(IDiffGenericNodePair selection)
		{
			if (selection.Left == null || selection.Right == null)
			{ return false; }

			// With a parent that has a viewer, it looks up the parent pair of the left node. If
			// that left parent has replaceable children, it records a replacement of them from
			// index 0 with the right parent's children and returns true.
			IDiffGenericContentProvider contentProvider = _parent as IDiffGenericContentProvider;
			if (contentProvider != null)
			{
				IDiffGenericNodePair pair = contentProvider.ParentViewer.GetParentNode(selection.Left);
				if (pair != null && pair.Left is IDiffGenericNodeWithReplacableChildren)
				{
					IDiffGenericNodeWithReplacableChildren rootNode = (IDiffGenericNodeWithReplacableChildren)pair.Left;
					_modifications.AcceptChildReplacements(rootNode, 0, pair.Right);
					return true;
				}
			}

			// Otherwise it records a single value change and returns false.
			_modifications.AcceptValueModification(selection);
			return false;
		}
		#endregion

		#region ISnippetContentProviderState Members

		/// <summary>
		/// Returns true or false, depending on wether modifications were made through user interaction.
		/// </summary>
		public bool IsDirty()
		{
			return _modifications.IsDirty();
		}
		#endregion
	}
}
