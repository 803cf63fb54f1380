/*
 * Builds the diff tree for a database file alarm storage object and writes accepted changes back
 * to the left side. The tree is a subdirectory node plus a file-limit subtree that a
 * FileLimitDiffContentProvider builds and tracks. Finish applies that snippet's modifications and
 * then this class's own to one modifiable left object. GetFileLimit and SetFileLimit read and
 * replace the storage object's FileLimit for IFileLimitDiffGenericContentProvider callers.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.SnippetContext;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider
{
	/// <summary>
	/// Type <see cref="AlarmStorageDiffContentProvider"/> provides differencial tree nodes for this objects.
	/// </summary>
	internal sealed class AlarmStorageDiffContentProvider : AbstractDiffContentProvider, IFileLimitDiffGenericContentProvider, IDiffGenericContentProviderBase
	{
		/// <summary>
		/// One snippet provider is created per instance and shared by both GetTree calls and
		/// Finish, so its modification table covers both sides.
		/// </summary>
		private IDiffGenericSnippetProvider _fileLimitSnippetProvider;

		#region Constructors

		internal AlarmStorageDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid,
			int nRightProjectHandle, Guid rightObjectGuid)
			: base(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid)
		{
			_fileLimitSnippetProvider = new FileLimitDiffContentProvider();
		}
		#endregion

		#region AbstractDiffContentProvider Members

		public override void Finish(bool commit)
		{
			// Nothing is written when the viewer is cancelled or when neither table has changes.
			if (!commit || !IsDirty()) { return; }

			IMetaObject modifiableMetaObject = null;
			try
			{
				// Only the left project's object is opened for change; the right side is read-only
				// in this provider.
				modifiableMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nLeftProjectHandle, _leftObjectGuid);
				// Snippet changes are assigned before this provider's own table, so both land in
				// the same modifiable object.
				_fileLimitSnippetProvider.Finish(modifiableMetaObject.Object, commit);
				_modifications.AssignModifications(modifiableMetaObject.Object);
			}
			finally
			{
				// SetObject sits in finally, so the object is handed back with the commit flag
				// even if an assignment throws.
				if (modifiableMetaObject != null) { APEnvironment.ObjectMgr.SetObject(modifiableMetaObject, commit, this); }
			}
		}

		public override bool IsDirty()
		{
			// A change made only inside the file-limit subtree still counts as dirty here.
			return _modifications.IsDirty() || ((IDiffGenericContentProviderBase)_fileLimitSnippetProvider).IsDirty();
		}

		protected override IDiffGenericNode GetTree(int projectHandle, Guid objectGuid)
		{
			IDatabaseFileAlarmStorageObject fileAlarmStorage = (IDatabaseFileAlarmStorageObject)APEnvironment.ObjectMgr.
				GetObjectToRead(projectHandle, objectGuid).Object;

			InvisibleRootDiffNode root = new InvisibleRootDiffNode();

			TitledDiffNode subdirectoryNode = new TitledDiffNode(
				Strings.CompareSubdirectory_Text, null);
			root.AddChild(subdirectoryNode);
			EditableDiffNode subdirectoryEditableNode = new EditableDiffNode(
				fileAlarmStorage.SubDirectory, ConfigurationEntry.Subdirectory);
			subdirectoryNode.AddChild(subdirectoryEditableNode);

			// The context carries the storage's file limit and the viewer into the snippet's
			// GetTree.
			FileLimitDiffGenericSnippetContext ctx = new FileLimitDiffGenericSnippetContext();
			ctx.FileLimit = fileAlarmStorage.FileLimit;
			ctx.ParentViewer = ParentViewer;
			// The snippet needs this as Parent so that its AcceptSingle can reach ParentViewer for
			// subtree replacement.
			_fileLimitSnippetProvider.Parent = this;
			root.AddChild(_fileLimitSnippetProvider.GetTree(fileAlarmStorage, ctx));

			return root;
		}
		#endregion

		#region IFileLimitDiffGenericContentProvider Members

		public IFileLimit GetFileLimit(IObject modifiableObject)
		{
			return ((IDatabaseFileAlarmStorageObject)modifiableObject).FileLimit;
		}

		public void SetFileLimit(IObject modifiableObject, IFileLimit fileLimit)
		{
			((IDatabaseFileAlarmStorageObject)modifiableObject).FileLimit = fileLimit;
		}

		#endregion
	}
}
