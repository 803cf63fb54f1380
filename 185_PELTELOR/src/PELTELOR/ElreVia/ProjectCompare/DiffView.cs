/*
 * Hosts a compare view that shows the differences between two whole projects through a
 * ProjectDiffView, or between two objects through a viewer made by a registered factory, with a
 * toolbar and status bars around one exchangeable embedded viewer. DisplayTwoProjects shows the
 * project tree; the forward button, Enter or a tree double-click calls DisplayTwoObjects for the
 * selected pair, and the back button calls DisplayTwoProjects again. Every viewer switch goes
 * through SetEmbeddedDiffViewer, which first runs MaybeCommitChanges so pending acceptances are
 * committed or discarded. While the handle exists, the view listens to object manager events and
 * vetoes changes to the displayed projects or objects, except during an accept. A 250 ms timer
 * refreshes button states, labels and counters from the current viewer.
 */
#region using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare.Properties;

#endregion

namespace PELTELOR.ElreVia.ProjectCompare
{
	[TypeGuidAttribute("{77906A48-DDC8-490b-98D5-E1401D86BC2E}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_project_compare.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/project_compare.htm")]
	public class DiffView : UserControl, IDiffView, ICloseViewOnClose, IHasCommittableChanges
	{
		#region variables
		
		/// <summary>
		/// Selectors that may edit the list of factory GUIDs in DisplayTwoObjects, applied in
		/// enumeration order; created once per view instance.
		/// </summary>
		IEnumerable<ICustomizedEmbeddedDiffViewerFactorySelector> _customizedEmbeddedDiffViewerFactorySelectors = APEnvironment.CreateCustomizedEmbeddedDiffViewerFactorySelectors();
		
		/// <summary>
		/// The two compared sides; accept buttons are enabled only when the left project is the
		/// primary project, and CommitChanges reacts only to the left project's handle.
		/// </summary>
		ICompareProject _leftProject = null;
		ICompareProject _rightProject = null;

        /// <summary>
        /// Object GUIDs of the pair shown in the object-level view; set only after a successful
        /// switch in DisplayTwoObjects and cleared by DisplayTwoProjects.
        /// </summary>
        Guid _leftObjectGuid = Guid.Empty;
		Guid _rightObjectGuid = Guid.Empty;
		
		/// <summary>
		/// Ignore options given to each newly created viewer and shown in the status bar; the back
		/// and forward buttons reuse them.
		/// </summary>
		bool _bIgnoreWhitespace = false;
		bool _bIgnoreComments = false;
		bool _bIgnoreProperties = false;
		
		/// <summary>
		/// Viewer whose control fills _hostPanel; null until the first successful switch.
		/// </summary>
		IEmbeddedDiffViewer _currentEmbeddedDiffViewer = null;
		/// <summary>
		/// Tree selection of the project view, saved when leaving it and restored into the next
		/// ProjectDiffView, so returning from an object keeps the selection.
		/// </summary>
		Guid _selectedObjectGuid = Guid.Empty;
		
		/// <summary>
		/// Set while Unload closes a project, so OnProjectClosed does not close this view in
		/// response to its own close.
		/// </summary>
		bool _bDuringUnload = false;
		/// <summary>
		/// Set while the viewer's Finish(true) runs in MaybeCommitChanges; both veto checks let
		/// changes pass then, so the commit can write into the project.
		/// </summary>
		bool _bDuringAccept = false;
		/// <summary>
		/// True unless the left project is the primary project; disables the three accept buttons
		/// in timer1_Tick.
		/// </summary>
		bool _bReadOnly = false;
		/// <summary>
		/// Set by CommitChanges just before closing the view during a project close, so the
		/// MaybeCommitChanges call from OnViewClosing skips the prompt and discards.
		/// </summary>
		bool _duringClose = false;
		
		/// <summary>
		/// True between SubscribeToProjectStructures and UnsubscribeFromProjectStructures; with the
		/// next flag it limits the cancellation message to once per transaction.
		/// </summary>
		bool _bProjectStructureSubscribed = false;
		/// <summary>
		/// Set after a cancellation message is shown, cleared when a project structure transaction
		/// completes or aborts.
		/// </summary>
		bool _bHadCancelledActionDuringTransaction = false;

		#endregion
		#region designer variables

		private System.ComponentModel.IContainer components = null;
		private TD.SandBar.ToolBar _toolBar;
		private TD.SandBar.ButtonItem _backToProjectDiffButton;
		private TD.SandBar.StatusBar statusBar1;
		private TD.SandBar.StatusBarItem _ignoreWhitespaceItem;
		private TD.SandBar.StatusBarItem _ignoreCommentsItem;
		private TD.SandBar.StatusBarItem _ignorePropertiesItem;
		private TD.SandBar.StatusBarItem _additionsItem;
		private TD.SandBar.StatusBarItem _deletionsItem;
		private TD.SandBar.StatusBarItem _changesItem;
		private TD.SandBar.ButtonItem _opposeChangesButton;
		private TD.SandBar.ButtonItem _nextDiffButton;
		private TD.SandBar.ButtonItem _previousDiffButton;
		private TD.SandBar.ButtonItem _acceptSingleDiffButton;
		private TD.SandBar.ButtonItem _acceptDiffBlockButton;
		/// <summary>
		/// Holds only the current viewer's control; it is cleared and refilled in
		/// SetEmbeddedDiffViewer.
		/// </summary>
		private System.Windows.Forms.Panel _hostPanel;
		private TD.SandBar.ButtonItem _forwardToObjectButton;
		private TD.SandBar.ButtonItem _acceptPropDiffButton;
		private System.Windows.Forms.Label _rightLabel;
		private System.Windows.Forms.Label _leftLabel;

		#endregion
		#region constructors

		/// <summary>
		/// Event subscriptions happen in OnHandleCreated, not here, so they follow the handle's
		/// lifetime.
		/// </summary>
		public DiffView()
		{
			InitializeComponent();
		}
		
		#endregion
		#region base class members
		
		#region IView members
		
		public Control Control
		{
			get
			{
				return this;
			}
		}
		
		/// <summary>
		/// Forwards the panes of the current viewer; null while no viewer is installed.
		/// </summary>
		public Control[] Panes
		{
			get
			{
				if (_currentEmbeddedDiffViewer == null)
				{
					return null;	
				}
				else
				{
					return _currentEmbeddedDiffViewer.Panes;
				}
			}
		}
		
		public string Caption
		{
			get
			{
				return Properties.Resources.DiffViewCaption;
			}
		}
		
		public string Description
		{
			get
			{
				return Properties.Resources.DiffViewDescription;
			}
		}
		
		public Icon SmallIcon
		{
			get
			{
				return Properties.Resources.DiffViewSmallIcon;
			}
		}
		
		/// <summary>
		/// The small icon also serves as the large icon.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}
		
		/// <summary>
		/// No standard commands are supported, so ExecuteStandardCommand below does nothing.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}
		
		/// <summary>
		/// Docking is fixed: Bottom is both the default and the sole allowed position.
		/// </summary>
		public DockingPosition DefaultDockingPosition
		{
			get
			{
				return DockingPosition.Bottom;
			}
		}
		
		public DockingPosition PossibleDockingPositions
		{
			get
			{
				return DockingPosition.Bottom;
			}
		}
		
		#endregion
		#region control members
		
		/// <summary>
		/// Returns an exception that vetoes a change in either compared project while the
		/// project-level view is shown, otherwise null. Example: with left handle 3 shown in a
		/// ProjectDiffView, a rename in project 3 is vetoed; the same rename while an object viewer
		/// is shown passes here.
		/// </summary>
		Exception MaybeCancelStructuralChange(int nProjectHandle)
		{
			if (_bDuringAccept) // let foreign changes pass when inside Accept in DocumentDiffView
			{
				return null;
			}
			if (_currentEmbeddedDiffViewer is ProjectDiffView) // don't let changes pass when projects or objects are displayed
			{
				if (_leftProject != null && _leftProject.ProjectHandle == nProjectHandle
					|| _rightProject != null && _rightProject.ProjectHandle == nProjectHandle)
				{
					return new System.ApplicationException(Properties.Resources.ActionCannotTakePlace);
				}
			}
			return null;
		}

		/// <summary>
		/// While an object viewer is shown, vetoes changes to the displayed pair only: both project
		/// handle and object GUID must match on one side, so other objects in the same project may
		/// change.
		/// </summary>
		Exception MaybeCancelObjectChange(int nProjectHandle, Guid objectGuid)
		{
			if (_bDuringAccept) // let foreign changes pass when inside Accept in DocumentDiffView
			{
				return null;
			}
			if (!(_currentEmbeddedDiffViewer is ProjectDiffView)) // don't let changes pass when objects are displayed
			{
				if (_leftProject != null && _leftProject.ProjectHandle == nProjectHandle && _leftObjectGuid == objectGuid
					|| _rightProject != null && _rightProject.ProjectHandle == nProjectHandle && _rightObjectGuid == objectGuid)
				{
					return new System.ApplicationException(Properties.Resources.ActionCannotTakePlace);
				}
			}
			return null;
		}
		
		/// <summary>
		/// Closes this view when either compared project is closed from elsewhere; closes triggered
		/// by Unload are skipped through _bDuringUnload.
		/// </summary>
		void OnProjectClosed(Object sender, ProjectClosedEventArgs e)
		{
			if (_bDuringUnload)
			{
				return;
			}
			if (_leftProject != null && _leftProject.ProjectHandle == e.ProjectHandle
				|| _rightProject != null && _rightProject.ProjectHandle == e.ProjectHandle)
			{
				APEnvironment.Engine.Frame.CloseView(this);
			}
		}
		
		/// <summary>
		/// Renaming, moving, property changes and adding get only the structural check, so they are
		/// blocked only while the project view is shown.
		/// </summary>
		void OnObjectRenaming(Object sender, ObjectRenamingEventArgs e)
		{
			Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);
			if (ex != null)
			{
				e.Cancel(ex);
			}
		}
		
		/// <summary>
		/// The two checks depend on opposite viewer types, so at most one of them calls Cancel.
		/// </summary>
		void OnObjectRemoving(Object sender, ObjectCancelEventArgs e)
		{
			Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);
			if (ex != null)
			{
				e.Cancel(ex);
			}
			ex = MaybeCancelObjectChange(e.ProjectHandle, e.ObjectGuid);
			if (ex != null)
			{
				e.Cancel(ex);
			}
		}
		
		void OnObjectPropertyModifying(Object sender, ObjectPropertyCancelEventArgs e)
		{
			Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);
			if (ex != null)
			{
				e.Cancel(ex);
			}
		}
		
		void OnObjectMoving(Object sender, ObjectMovingEventArgs e)
		{
			Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);
			if (ex != null)
			{
				e.Cancel(ex);
			}
		}

		/// <summary>
		/// Besides vetoing, this handler reports the cancellation. While subscribed, the first
		/// cancelled request in a transaction shows the message and sets the flag; later ones in
		/// the same transaction return silently until TransactionCompleted or TransactionAborted
		/// clears it.
		/// </summary>
		void OnObjectModificationRequested(Object sender, ObjectCancelEventArgs e)
		{
			Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);
			if (ex != null)
			{
				e.Cancel(ex);
			}
			ex = MaybeCancelObjectChange(e.ProjectHandle, e.ObjectGuid);
			if (ex != null)
			{
				e.Cancel(ex);
			}
			// Reacts to any exception recorded on the event arguments, whether or not it came from
			// the checks above.
			if (e.Exception != null)
			{
				if (_bProjectStructureSubscribed && _bHadCancelledActionDuringTransaction)
				{
					return; // we already showed it, others can show it again
				}
				APEnvironment.Engine.MessageService.Error(e.Exception.Message);
				_bHadCancelledActionDuringTransaction = true;
			}
		}
		
		void OnObjectAdding(Object sender, ObjectAddingEventArgs e)
		{
			Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);
			if (ex != null)
			{
				e.Cancel(ex);
			}
		}
		
		#endregion
		#region overrides

		/// <summary>
		/// Hooks the frame's ViewClosing, so closing offers a commit, and all object manager events
		/// used for vetoing; OnHandleDestroyed removes the same handlers.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			
			if (APEnvironment.Engine.Frame is IFrame4)
			{
				((IFrame4)(APEnvironment.Engine.Frame)).ViewClosing += new ViewCancelEventHandler(OnViewClosing);
			}
			else
			{
				// Thrown after the base handling, so the handle exists but the object manager
				// handlers are not attached.
				throw new System.ApplicationException("DiffView requires at least IFrame4");
			}
			
			APEnvironment.ObjectMgr.ObjectAdding += new ObjectAddingEventHandler(OnObjectAdding);
			APEnvironment.ObjectMgr.ObjectModificationRequested += new ObjectCancelEventHandler(OnObjectModificationRequested);
			APEnvironment.ObjectMgr.ObjectMoving += new ObjectMovingEventHandler(OnObjectMoving);
			APEnvironment.ObjectMgr.ObjectPropertyModifying += new ObjectPropertyModifyingEventHandler(OnObjectPropertyModifying);
			APEnvironment.ObjectMgr.ObjectRemoving += new ObjectCancelEventHandler(OnObjectRemoving);
			APEnvironment.ObjectMgr.ObjectRenaming += new ObjectRenamingEventHandler(OnObjectRenaming);
			APEnvironment.ObjectMgr.ProjectClosed += new ProjectClosedEventHandler(OnProjectClosed);

			// On first creation both projects are still null, so this only sets the flag;
			// DisplayTwoProjects later resubscribes with real projects.
			SubscribeToProjectStructures();

			// Restores the persisted option before any viewer is installed, because
			// SetEmbeddedDiffViewer passes Checked to UpdateContents.
			_opposeChangesButton.Checked = OptionsHelper.OpposeChanges;
		}

		/// <summary>
		/// Removing new delegate instances works because delegate equality compares target and
		/// method. The compare projects are then unloaded, closed or deleted as their flags say.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			
			if (APEnvironment.Engine.Frame is IFrame4)
			{
				((IFrame4)(APEnvironment.Engine.Frame)).ViewClosing -= new ViewCancelEventHandler(OnViewClosing);
			}
			
			APEnvironment.ObjectMgr.ObjectAdding -= new ObjectAddingEventHandler(OnObjectAdding);
			APEnvironment.ObjectMgr.ObjectModificationRequested -= new ObjectCancelEventHandler(OnObjectModificationRequested);
			APEnvironment.ObjectMgr.ObjectMoving -= new ObjectMovingEventHandler(OnObjectMoving);
			APEnvironment.ObjectMgr.ObjectPropertyModifying -= new ObjectPropertyModifyingEventHandler(OnObjectPropertyModifying);
			APEnvironment.ObjectMgr.ObjectRemoving -= new ObjectCancelEventHandler(OnObjectRemoving);
			APEnvironment.ObjectMgr.ObjectRenaming -= new ObjectRenamingEventHandler(OnObjectRenaming);
			APEnvironment.ObjectMgr.ProjectClosed -= new ProjectClosedEventHandler(OnProjectClosed);

			// Runs before Unload, while the projects still exist, so their structures can still be
			// reached.
			UnsubscribeFromProjectStructures();

			if (_leftProject != null)
			{
				Unload(_leftProject);
			}
			if (_rightProject != null)
			{
				Unload(_rightProject);
			}
		}
		
		/// <summary>
		/// Places both labels side by side with equal width and the left label's Left as margin on
		/// the left, between and on the right. Example: Width 603, Left 3 gives widths (603-9)/2 =
		/// 297, the right label starting at 300+3 = 303 and ending at 600.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			
			_leftLabel.Width = (Width - 3*_leftLabel.Left)/2;
			_rightLabel.Width = (Width - 3*_leftLabel.Left)/2;
			_rightLabel.Left = _leftLabel.Right + _leftLabel.Left;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Hooks the whole subtree so the shortcut keys work on whichever nested control has focus;
		/// controls added later are not hooked. DetachKeyboardEvents mirrors it.
		/// </summary>
		void AttachKeyboardEvents(Control control)
		{
			System.Diagnostics.Debug.Assert(control != null);
			control.KeyDown += new KeyEventHandler(OnKeyDown);
			foreach (Control subControl in control.Controls)
			{
				AttachKeyboardEvents(subControl);
			}
		}
		void DetachKeyboardEvents(Control control)
		{
			System.Diagnostics.Debug.Assert(control != null);
			control.KeyDown -= new KeyEventHandler(OnKeyDown);
			foreach (Control subControl in control.Controls)
			{
				DetachKeyboardEvents(subControl);
			}
		}
		
		/// <summary>
		/// The frame raises this for every view; only when this view closes is the commit offered,
		/// and refusing or failing the commit prompt keeps the view open.
		/// </summary>
		void OnViewClosing(Object sender, ViewCancelEventArgs e)
		{
			if (e.View == this)
				e.Cancel = !MaybeCommitChanges(true);
		}
		
		/// <summary>
		/// Each ancestor in the hooked tree also gets the event, so acting only on the focused
		/// sender runs a shortcut once. Each key runs its toolbar action only when the button is
		/// enabled, so the keyboard follows the same rules timer1_Tick sets: Back goes back, Enter
		/// goes forward, Space accepts a block and Ctrl+Space a single difference; the last two
		/// combinations run next and previous difference.
		/// </summary>
		void OnKeyDown(Object sender, KeyEventArgs e)
		{
			if (sender is Control && ((Control)sender).Focused)
			{
				if (e.KeyData == Keys.Back)
				{
					if (_backToProjectDiffButton.Enabled)
					{
						_backToProjectDiffButton_Activate(this, EventArgs.Empty);
					}
				}
				else if (e.KeyData == Keys.Enter)
				{
					if (_forwardToObjectButton.Enabled)
					{
						_forwardToObjectButton_Activate(this, EventArgs.Empty);
					}
				}
				else if (e.KeyData == Keys.Space)
				{
					if (_acceptDiffBlockButton.Enabled)
					{
						_acceptDiffBlockButton_Activate(this, EventArgs.Empty);
					}
				}
				else if (e.KeyData == (Keys.Space | Keys.Control))
				{
					if (_acceptSingleDiffButton.Enabled)
					{
						_acceptSingleDiffButton_Activate(this, EventArgs.Empty);
					}
				}
				else if (e.KeyData == (Keys.Back | Keys.Space | Keys.Control))
				{
					if (_nextDiffButton.Enabled)
					{
						_nextDiffButton_Activate(this, EventArgs.Empty);
					}
				}
				else if (e.KeyData == (Keys.RButton | Keys.MButton | Keys.Space | Keys.Control))
				{
					if (_previousDiffButton.Enabled)
					{
						_previousDiffButton_Activate(this, EventArgs.Empty);
					}
				}
			}
		}
		
		#endregion
		#region public members
		
		/// <summary>
		/// Bundles the handle and label with the flags Unload reads to decide whether to close the
		/// project and delete its file.
		/// </summary>
		public ICompareProject CreateCompareProject(int nProjectHandle, string stLabel, bool bCloseProject, bool bDeleteProject)
		{
			return new CompareProjectImpl(nProjectHandle, stLabel, bCloseProject, bDeleteProject);
		}
		
		/// <summary>
		/// Unsubscribes before replacing the fields, because the unsubscribe reads them. An old
		/// project is unloaded only when its handle differs from the new one, so the back button,
		/// which passes the same objects, keeps the projects open. If the commit prompt is
		/// cancelled, the project fields are already replaced but the old viewer stays.
		/// </summary>
		public void DisplayTwoProjects(ICompareProject leftProject, ICompareProject rightProject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			if (leftProject == null)
			{
				throw new System.ArgumentNullException("project1");
			}
			if (rightProject == null)
			{
				throw new System.ArgumentNullException("project2");
			}

			UnsubscribeFromProjectStructures();
			if (_leftProject != null && _leftProject.ProjectHandle != leftProject.ProjectHandle)
			{
				Unload(_leftProject);
			}
			if (_rightProject != null && _rightProject.ProjectHandle != rightProject.ProjectHandle)
			{
				Unload(_rightProject);
			}
			
			_leftProject = leftProject;
			_rightProject = rightProject;

			SubscribeToProjectStructures();

			_leftObjectGuid = Guid.Empty;
			_rightObjectGuid = Guid.Empty;
			
			_bIgnoreWhitespace = bIgnoreWhitespace;
			_bIgnoreComments = bIgnoreComments;
			_bIgnoreProperties = bIgnoreProperties;
			
			
			// Example: primary project handle 1 and left handle 1 makes the view editable; left
			// handle 2, or no primary project, makes it read-only.
			_bReadOnly = APEnvironment.Engine.Projects.PrimaryProject == null
			             || !(APEnvironment.Engine.Projects.PrimaryProject.Handle == _leftProject.ProjectHandle);
			
			ProjectDiffView projectDiffView = new ProjectDiffView();
			projectDiffView.Initialize(_leftProject, _rightProject, _bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties);
			
			if (!SetEmbeddedDiffViewer(projectDiffView))
			{
				// user cancel
				return;
			}
			
			// Zero additions, deletions and changes shows the "equal" message; the
			// IMessageService3 variant also gets a key and both projects.
			if (projectDiffView.AdditionsCount == 0 && projectDiffView.DeletionsCount == 0 && projectDiffView.ChangesCount == 0)
			{
				var msg = APEnvironment.Engine.MessageService as IMessageService3;
				if (msg != null)
					msg.Information(Properties.Resources.TwoProjectsAreEqual, "TwoProjectsAreEqual", _leftProject, rightProject);
				else
					APEnvironment.Engine.MessageService.Information(Properties.Resources.TwoProjectsAreEqual);
			}
		}

		/// <summary>
		/// Skips negative handles and structures that are not IProjectStructure4, yet sets the flag
		/// in every case.
		/// </summary>
		void SubscribeToProjectStructures()
		{
			if (_leftProject != null && _leftProject.ProjectHandle >= 0)
			{
				var left = APEnvironment.ObjectMgr.GetProjectStructure(_leftProject.ProjectHandle) as IProjectStructure4;
				if (left != null)
				{
					left.TransactionCompleted += ps_TransactionCompleted;
					left.TransactionAborted += ps_TransactionAborted;
				}
			}
			if (_rightProject != null && _rightProject.ProjectHandle >= 0)
			{
				var right = APEnvironment.ObjectMgr.GetProjectStructure(_rightProject.ProjectHandle) as IProjectStructure4;
				if (right != null)
				{
					right.TransactionCompleted += ps_TransactionCompleted;
					right.TransactionAborted += ps_TransactionAborted;
				}
			}
			_bProjectStructureSubscribed = true;
		}

		/// <summary>
		/// Both transaction ends clear the flag, so the first cancellation in the next transaction
		/// is reported again.
		/// </summary>
		void ps_TransactionAborted(object sender, PSAbortEventArgs e)
		{
			_bHadCancelledActionDuringTransaction = false;
		}
		void ps_TransactionCompleted(object sender, PSChangedEventArgs e)
		{
			_bHadCancelledActionDuringTransaction = false;
		}
		/// <summary>
		/// Clears the flag first and skips projects that no longer exist, whose structure cannot be
		/// queried.
		/// </summary>
		void UnsubscribeFromProjectStructures()
		{
			_bProjectStructureSubscribed = false;
			if (_leftProject != null && _leftProject.ProjectHandle >= 0 && APEnvironment.ObjectMgr.ExistsProject(_leftProject.ProjectHandle))
			{
				var left = APEnvironment.ObjectMgr.GetProjectStructure(_leftProject.ProjectHandle) as IProjectStructure4;
				if (left != null)
				{
					left.TransactionCompleted -= ps_TransactionCompleted;
					left.TransactionAborted -= ps_TransactionAborted;
				}
			}
			if (_rightProject != null && _rightProject.ProjectHandle >= 0 && APEnvironment.ObjectMgr.ExistsProject(_rightProject.ProjectHandle))
			{
				var right = APEnvironment.ObjectMgr.GetProjectStructure(_rightProject.ProjectHandle) as IProjectStructure4;
				if (right != null)
				{
					right.TransactionCompleted -= ps_TransactionCompleted;
					right.TransactionAborted -= ps_TransactionAborted;
				}
			}
		}
		
		/// <summary>
		/// Checks read access on both sides and matching types, picks a factory, creates the viewer
		/// and switches to it. The object GUIDs and read-only state change only after the switch
		/// succeeds.
		/// </summary>
		public void DisplayTwoObjects(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges, string stLeftLabel, string stRightLabel)
		{
			_bIgnoreWhitespace = bIgnoreWhitespace;
			_bIgnoreComments = bIgnoreComments;
			_bIgnoreProperties = bIgnoreProperties;
			
			Exception exceptionRead = APEnvironment.Engine.CheckObjectAccess(nLeftProjectHandle, leftObjectGuid, ObjectPermissionKind.Read);
			if (exceptionRead != null)
			{
				APEnvironment.Engine.MessageService.Error(exceptionRead.Message);
				return;
			}
			
			exceptionRead = APEnvironment.Engine.CheckObjectAccess(nRightProjectHandle, rightObjectGuid, ObjectPermissionKind.Read);
			if (exceptionRead != null)
			{
				APEnvironment.Engine.MessageService.Error(exceptionRead.Message);
				return;
			}

			IMetaObjectStub mosLeft = APEnvironment.ObjectMgr.GetMetaObjectStub(nLeftProjectHandle, leftObjectGuid);
			IMetaObjectStub mosRight = APEnvironment.ObjectMgr.GetMetaObjectStub(nRightProjectHandle, rightObjectGuid);

			// Types match when the object types are equal and the embedded type arrays are equal
			// element by element. Example: [A,B] against [A,B] matches, [A,B] against [B,A] fails
			// at index 0, and null against an empty array fails because the nullness differs.
			bool typesEqual = mosLeft.ObjectType == mosRight.ObjectType 
				&& (mosLeft.EmbeddedObjectTypes == null) == (mosRight.EmbeddedObjectTypes == null)
				&& (mosLeft.EmbeddedObjectTypes == null || mosLeft.EmbeddedObjectTypes.Length == mosRight.EmbeddedObjectTypes.Length);
			
			if (typesEqual && mosLeft.EmbeddedObjectTypes != null)
			{
				for (int i = 0; i < mosLeft.EmbeddedObjectTypes.Length; ++i)
				{
					if (mosLeft.EmbeddedObjectTypes[i] != mosRight.EmbeddedObjectTypes[i])
					{
						typesEqual = false;
						break;
					}
				}
			}
			
			// An OEM setting can suppress the message, but the comparison is aborted either way.
			if (!typesEqual)
			{
				bool bOmitMessage = false;
				if (APEnvironment.Engine.OEMCustomization.HasValue("ProjectCompare", "OmitMessage_CannotCompareDifferentObjectTypes"))
				{
					bOmitMessage = APEnvironment.Engine.OEMCustomization.GetBoolValue("ProjectCompare", "OmitMessage_CannotCompareDifferentObjectTypes");
				}
				if (!bOmitMessage) 
					APEnvironment.Engine.MessageService.Error(Properties.Resources.CannotCompareDifferentObjectTypes);
				return;
			}

			// Collects type GUIDs of the non-generic factories that accept this type; the
			// selectors may then edit the list. The first remaining entry wins, and an empty list
			// falls back to the generic factory.
			List<Guid> guids = APEnvironment.CreateEmbeddedDiffViewerFactories().Where(f => !(f is GenericDiffViewFactory)).Where(f => f.AcceptsObjectType(mosLeft.ObjectType, mosLeft.EmbeddedObjectTypes)).Select(f => TypeGuidAttribute.FromObject(f).Guid).ToList();
			foreach (ICustomizedEmbeddedDiffViewerFactorySelector selector in _customizedEmbeddedDiffViewerFactorySelectors)
			{
				selector.EditEmbeddedDiffViewerFactoryList(guids, mosLeft.ObjectType, mosLeft.EmbeddedObjectTypes);
			}
			
			IEmbeddedDiffViewerFactory diffViewFactory = null;
			
			if (guids.Count() == 0)
			{
				diffViewFactory = new GenericDiffViewFactory();
			}
			else
			{
				diffViewFactory = APEnvironment.CreateEmbeddedDiffViewerFactory(guids[0]);
			}

			IEmbeddedDiffViewer embeddedDiffViewer = diffViewFactory.Create(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, _bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties, stLeftLabel, stRightLabel);
			
			_opposeChangesButton.Checked = bOpposeChanges; // must be set BEFORE calling SetEmbeddedDiffViewer(..)
			
			// If the user cancels the commit prompt, the old viewer stays and the new one is dropped.
			if (!SetEmbeddedDiffViewer(embeddedDiffViewer))
			{
				// The new viewer was never hosted, so its control is disposed here.
				if (embeddedDiffViewer.EmbeddedControl != null)
				{
					embeddedDiffViewer.EmbeddedControl.Dispose();
				}
				return;
			}
			_leftObjectGuid = leftObjectGuid;
			_rightObjectGuid = rightObjectGuid;
			
			_bReadOnly = APEnvironment.Engine.Projects.PrimaryProject == null
			             || !(APEnvironment.Engine.Projects.PrimaryProject.Handle == nLeftProjectHandle);
			
			if (embeddedDiffViewer.AdditionsCount == 0 && embeddedDiffViewer.DeletionsCount == 0 && embeddedDiffViewer.ChangesCount == 0)
			{
				bool bOmitMessage = false;
				if (APEnvironment.Engine.OEMCustomization.HasValue("ProjectCompare", "OmitMessage_TwoObjectsAreEqual"))
				{
					bOmitMessage = APEnvironment.Engine.OEMCustomization.GetBoolValue("ProjectCompare", "OmitMessage_TwoObjectsAreEqual");
				}
				if (!bOmitMessage)
					APEnvironment.Engine.MessageService.Information(Properties.Resources.TwoObjectsAreEqual);
			}
		}
		
		#region IHasCommittableChanges members
		
		/// <summary>
		/// Delegates to the current viewer; false when none is installed.
		/// </summary>
		public bool IsDirty()
		{
			return _currentEmbeddedDiffViewer != null && _currentEmbeddedDiffViewer.IsDirty();
		}
		
		/// <summary>
		/// Commits pending acceptances directly, without a prompt.
		/// </summary>
		public void ApplyAcceptions()
		{
			if (_currentEmbeddedDiffViewer != null)
			{
				_currentEmbeddedDiffViewer.Finish(true);
			}
		}
		
		#endregion
		#endregion
		#region private members

		/// <summary>
		/// Closes the project and deletes its file as the flags request; any exception is swallowed
		/// and _bDuringUnload is reset in finally.
		/// </summary>
		void Unload(ICompareProject compareProject)
		{
			// unload project temporarily created to display difference
			if (compareProject == null)
			{
				return;
			}

			try
			{
				_bDuringUnload = true;

				IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(compareProject.ProjectHandle);
				
				// this happens during recursive calls when project is already closed
				if (project == null)
				{
					return;
				}
				
				if (compareProject.CloseProject)
				{
					project.Close();
				}
				
				if (compareProject.DeleteProject)
				{
					File.Delete(project.Path);
				}
			}
			catch
			{
				// ignore exceptions
			}
			finally
			{
				_bDuringUnload = false;
			}			
		}

		/// <summary>
		/// Returns false only when the commit prompt is cancelled or fails, leaving everything
		/// unchanged. Otherwise it tears down the old viewer (saves selection, unhooks events,
		/// clears the panel, disposes its control) and installs the new one; passing null only
		/// removes the old one.
		/// </summary>
		bool SetEmbeddedDiffViewer(IEmbeddedDiffViewer embeddedDiffViewer)
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				
				if (_currentEmbeddedDiffViewer != null)
				{
					if (!MaybeCommitChanges(true))
					{
						return false;
					}
					if (_currentEmbeddedDiffViewer is ProjectDiffView)
					{
						// Saved so a later ProjectDiffView can restore the selection.
						_selectedObjectGuid = ((ProjectDiffView)_currentEmbeddedDiffViewer).SelectedObjectGuid;
						((ProjectDiffView)_currentEmbeddedDiffViewer).TreeDoubleClick -= new EventHandler(OnProjectDiffViewTreeDoubleClick);
					}
					DetachKeyboardEvents(_currentEmbeddedDiffViewer.EmbeddedControl);
					_hostPanel.Controls.Clear();
					if (_currentEmbeddedDiffViewer.EmbeddedControl != null)
					{
					  _currentEmbeddedDiffViewer.EmbeddedControl.Dispose();
					}
					_currentEmbeddedDiffViewer = null;
				}

				if (embeddedDiffViewer != null)
				{
					embeddedDiffViewer.EmbeddedControl.Dock = DockStyle.Fill;
					_hostPanel.Controls.Add(embeddedDiffViewer.EmbeddedControl);
					_currentEmbeddedDiffViewer = embeddedDiffViewer;
	                // Uses the oppose state, which is why DisplayTwoObjects sets Checked before
	                // calling this method.
	                _currentEmbeddedDiffViewer.UpdateContents(_opposeChangesButton.Checked);
					AttachKeyboardEvents(_currentEmbeddedDiffViewer.EmbeddedControl);
					_currentEmbeddedDiffViewer.EmbeddedControl.Focus();
					if (_currentEmbeddedDiffViewer is ProjectDiffView)
					{
						((ProjectDiffView)_currentEmbeddedDiffViewer).SelectedObjectGuid = _selectedObjectGuid;
						((ProjectDiffView)_currentEmbeddedDiffViewer).TreeDoubleClick += new EventHandler(OnProjectDiffViewTreeDoubleClick);
					}
				}
				return true;
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}
		
		void OnProjectDiffViewTreeDoubleClick(Object sender, EventArgs e)
		{
			if (_forwardToObjectButton.Enabled)
			{
				_forwardToObjectButton_Activate(sender, e);
			}
		}
		
		/// <summary>
		/// Returns true when the caller may proceed. It prompts only for a dirty viewer outside a
		/// close; allowCancel false offers only Yes and No, with Yes as default. Yes commits with
		/// _bDuringAccept set so the vetoes let writes pass, No discards, and Cancel returns false.
		/// Exceptions are shown and return false.
		/// </summary>
		bool MaybeCommitChanges(bool allowCancel)
		{
			try
			{
				if (_currentEmbeddedDiffViewer != null && _currentEmbeddedDiffViewer.IsDirty() && !_duringClose)
				{
					PromptChoice promptChoice = allowCancel? PromptChoice.YesNoCancel : PromptChoice.YesNo;
					PromptResult result = APEnvironment.Engine.MessageService.Prompt(Properties.Resources.PromptCommitChanges, promptChoice, PromptResult.Yes);
					switch (result)
					{
						case PromptResult.Yes:
						  try
						  {
						    _bDuringAccept = true;
							  _currentEmbeddedDiffViewer.Finish(true);
							  return true;
						  }
						  finally
						  {
						    _bDuringAccept = false;
						  }
						case PromptResult.No:
							_currentEmbeddedDiffViewer.Finish(false);
							return true;
						default:
							return false;
					}
				}
				else
				{
					if (_currentEmbeddedDiffViewer != null)
					{
						// A clean viewer, or one closing with the project, still gets
						// Finish(false).
						_currentEmbeddedDiffViewer.Finish(false);
					}
					return true;
				}
			}
			catch(Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Polls the current viewer every 250 ms; does nothing when none is installed.
		/// </summary>
		private void timer1_Tick(object sender, EventArgs e)
		{
			if (_currentEmbeddedDiffViewer != null)
			{
				// Back is enabled only for object viewers with both projects set; forward only in
				// the project view when it allows forwarding, and never together with back.
				_backToProjectDiffButton.Enabled = _currentEmbeddedDiffViewer.GetType() != typeof(ProjectDiffView) && _leftProject != null && _rightProject != null;
				_forwardToObjectButton.Enabled = !_backToProjectDiffButton.Enabled && _currentEmbeddedDiffViewer is ProjectDiffView && ((ProjectDiffView)_currentEmbeddedDiffViewer).CanForwardToObject;
				_nextDiffButton.Enabled = _currentEmbeddedDiffViewer.CanNextDiff;
				_previousDiffButton.Enabled = _currentEmbeddedDiffViewer.CanPreviousDiff;
				// Accept actions also require an editable left project.
				_acceptDiffBlockButton.Enabled = !_bReadOnly && _currentEmbeddedDiffViewer.CanAcceptBlock;
				_acceptSingleDiffButton.Enabled = !_bReadOnly && _currentEmbeddedDiffViewer.CanAcceptSingle;
				_acceptPropDiffButton.Enabled = !_bReadOnly && _currentEmbeddedDiffViewer.CanAcceptProperties;
				_opposeChangesButton.Enabled = _currentEmbeddedDiffViewer.CanOpposeChanges;
				_leftLabel.Text = _currentEmbeddedDiffViewer.LeftLabel;
				_rightLabel.Text = _currentEmbeddedDiffViewer.RightLabel;
				_ignoreWhitespaceItem.Text = string.Format("{0}: {1}", Properties.Resources.IgnoreWhitespace, _bIgnoreWhitespace? Properties.Resources.On : Properties.Resources.Off);
				_ignoreCommentsItem.Text = string.Format("{0}: {1}", Properties.Resources.IgnoreComments, _bIgnoreComments? Properties.Resources.On : Properties.Resources.Off);
				_ignorePropertiesItem.Text = string.Format("{0}: {1}", Properties.Resources.IgnoreProperties, _bIgnoreProperties? Properties.Resources.On : Properties.Resources.Off);
				_ignoreWhitespaceItem.ForeColor = _currentEmbeddedDiffViewer.CanHandleIgnoreWhitespace? SystemColors.WindowText : SystemColors.GrayText;
				_ignoreCommentsItem.ForeColor = _currentEmbeddedDiffViewer.CanHandleIgnoreComments? SystemColors.WindowText : SystemColors.GrayText;
				_ignorePropertiesItem.ForeColor = _currentEmbeddedDiffViewer.CanHandleIgnoreProperties? SystemColors.WindowText : SystemColors.GrayText;
				_additionsItem.Text = string.Format(Properties.Resources.AdditionsCount, _currentEmbeddedDiffViewer.AdditionsCount);
				_deletionsItem.Text = string.Format(Properties.Resources.DeletionsCount, _currentEmbeddedDiffViewer.DeletionsCount);
				_changesItem.Text = string.Format(Properties.Resources.ChangesCount, _currentEmbeddedDiffViewer.ChangesCount);
			}
		}

		/// <summary>
		/// Each toolbar handler forwards to the current viewer.
		/// </summary>
		void _nextDiffButton_Activate(object sender, EventArgs e)
		{
			_currentEmbeddedDiffViewer.NextDiff();
		}

		void _previousDiffButton_Activate(object sender, EventArgs e)
		{
			_currentEmbeddedDiffViewer.PreviousDiff();
		}

		void _acceptPropDiffButton_Activate(object sender, EventArgs e)
		{
			_currentEmbeddedDiffViewer.AcceptProperties();			
		}

		void _acceptDiffBlockButton_Activate(object sender, EventArgs e)
		{
			_currentEmbeddedDiffViewer.AcceptBlock();
		}

		void _acceptSingleDiffButton_Activate(object sender, EventArgs e)
		{
			_currentEmbeddedDiffViewer.AcceptSingle();
		}

		/// <summary>
		/// Checked is treated as the new state: a commit runs first and the viewer is rebuilt with
		/// it. If the commit is cancelled, Checked is flipped back, and the resulting state is
		/// persisted either way.
		/// </summary>
		void _opposeChangesButton_Activate(object sender, EventArgs e)
		{
			if (MaybeCommitChanges(true))
			{
				_currentEmbeddedDiffViewer.UpdateContents(_opposeChangesButton.Checked);
			}
			else
			{
				_opposeChangesButton.Checked = !_opposeChangesButton.Checked;
			}
			OptionsHelper.OpposeChanges = _opposeChangesButton.Checked;
		}
		/// <summary>
		/// Asks the project view for the selected pair and builds labels such as "Name @ left
		/// label" from each object's name and the side label, then passes the current options and
		/// oppose state on.
		/// </summary>
		void _forwardToObjectButton_Activate(object sender, EventArgs e)
		{
			int nLeftProjectHandle = -1;
			Guid leftObjectGuid = Guid.Empty;
			int nRightProjectHandle = -1;
			Guid rightObjectGuid = Guid.Empty;
			AcceptState as_State;
			
			if (_currentEmbeddedDiffViewer != null && _currentEmbeddedDiffViewer is ProjectDiffView)
			{
				if (((ProjectDiffView)_currentEmbeddedDiffViewer).GetForwardToObjectTarget(out nLeftProjectHandle, out leftObjectGuid, out nRightProjectHandle, out rightObjectGuid, out as_State))
				{
					string stLeftLabel = string.Format("{0} @ {1}",
					                                       APEnvironment.ObjectMgr.GetMetaObjectStub(nLeftProjectHandle, leftObjectGuid).Name,
					                                       ((ProjectDiffView)_currentEmbeddedDiffViewer).LeftLabel);
					string stRightLabel = string.Format("{0} @ {1}",
					                                       APEnvironment.ObjectMgr.GetMetaObjectStub(nRightProjectHandle, rightObjectGuid).Name,
					                                       ((ProjectDiffView)_currentEmbeddedDiffViewer).RightLabel);
					
					DisplayTwoObjects(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, _bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties, _opposeChangesButton.Checked, stLeftLabel, stRightLabel);
				}
			}
		}
		
		/// <summary>
		/// Redisplays the same projects; they stay loaded because the handles match, and the saved
		/// tree selection is restored.
		/// </summary>
		void _backToProjectDiffButton_Activate(object sender, EventArgs e)
		{
			DisplayTwoProjects(_leftProject, _rightProject, _bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties);
		}

		#endregion
		#region IHasCommittableChanges member

		/// <summary>
		/// Reacts only to the left project; other handles return true. On success during a project
		/// close, _duringClose is set before CloseView, so OnViewClosing discards without prompting
		/// again. False means the user cancelled or the commit failed.
		/// </summary>
		public bool CommitChanges(int projectHandle, bool duringProjectClose, bool allowCancel)
		{
			if (_leftProject != null && _leftProject.ProjectHandle == projectHandle)
			{
				bool success = MaybeCommitChanges(allowCancel);
				if (success)
				{
				  if (duringProjectClose)
                  {
                    _duringClose = true;
                    APEnvironment.Engine.Frame.CloseView(this);
                  }
				}
				return success;
			}
			return true;
		}
		#endregion
		#region designer

		/// <summary>
		/// The timer is created with the components container, so Dispose disposes it; its 250 ms
		/// ticks drive timer1_Tick.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			TD.SandBar.StatusBarItem statusBarItem1;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiffView));
			this._rightLabel = new System.Windows.Forms.Label();
			this._leftLabel = new System.Windows.Forms.Label();
			this._ignoreWhitespaceItem = new TD.SandBar.StatusBarItem();
			this._ignoreCommentsItem = new TD.SandBar.StatusBarItem();
			this._ignorePropertiesItem = new TD.SandBar.StatusBarItem();
			this._toolBar = new TD.SandBar.ToolBar();
			this._backToProjectDiffButton = new TD.SandBar.ButtonItem();
			this._forwardToObjectButton = new TD.SandBar.ButtonItem();
			this._nextDiffButton = new TD.SandBar.ButtonItem();
			this._previousDiffButton = new TD.SandBar.ButtonItem();
			this._acceptDiffBlockButton = new TD.SandBar.ButtonItem();
			this._acceptSingleDiffButton = new TD.SandBar.ButtonItem();
			this._acceptPropDiffButton = new TD.SandBar.ButtonItem();
			this._opposeChangesButton = new TD.SandBar.ButtonItem();
			this.statusBar1 = new TD.SandBar.StatusBar();
			this._additionsItem = new TD.SandBar.StatusBarItem();
			this._deletionsItem = new TD.SandBar.StatusBarItem();
			this._changesItem = new TD.SandBar.StatusBarItem();
			this._hostPanel = new System.Windows.Forms.Panel();
			statusBarItem1 = new TD.SandBar.StatusBarItem();
			System.Windows.Forms.Panel panel1 = new System.Windows.Forms.Panel();
			TD.SandBar.StatusBar statusBar2 = new TD.SandBar.StatusBar();
			TD.SandBar.StatusBarItem statusBarItem2 = new TD.SandBar.StatusBarItem();
			System.Windows.Forms.Timer timer1 = new System.Windows.Forms.Timer(this.components);
			panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// statusBarItem1
			// 
			statusBarItem1.MinimumSize = 150;
			resources.ApplyResources(statusBarItem1, "statusBarItem1");
			// 
			// panel1
			// 
			panel1.Controls.Add(this._rightLabel);
			panel1.Controls.Add(this._leftLabel);
			resources.ApplyResources(panel1, "panel1");
			panel1.Name = "panel1";
			// 
			// _rightLabel
			// 
			this._rightLabel.AutoEllipsis = true;
			this._rightLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._rightLabel, "_rightLabel");
			this._rightLabel.Name = "_rightLabel";
			// 
			// _leftLabel
			// 
			this._leftLabel.AutoEllipsis = true;
			this._leftLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._leftLabel, "_leftLabel");
			this._leftLabel.Name = "_leftLabel";
			// 
			// statusBar2
			// 
			resources.ApplyResources(statusBar2, "statusBar2");
			statusBar2.Guid = new System.Guid("3dec3fce-5e79-4392-91b7-2b4bd4afb2ab");
			statusBar2.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
				statusBarItem2,
				this._ignoreWhitespaceItem,
				this._ignoreCommentsItem,
				this._ignorePropertiesItem});
			statusBar2.Name = "statusBar2";
			statusBar2.OwnerForm = null;
			// 
			// statusBarItem2
			// 
			statusBarItem2.MinimumSize = 150;
			resources.ApplyResources(statusBarItem2, "statusBarItem2");
			// 
			// _ignoreWhitespaceItem
			// 
			this._ignoreWhitespaceItem.MinimumSize = 0;
			resources.ApplyResources(this._ignoreWhitespaceItem, "_ignoreWhitespaceItem");
			// 
			// _ignoreCommentsItem
			// 
			this._ignoreCommentsItem.MinimumSize = 0;
			resources.ApplyResources(this._ignoreCommentsItem, "_ignoreCommentsItem");
			// 
			// _ignorePropertiesItem
			// 
			this._ignorePropertiesItem.MinimumSize = 0;
			resources.ApplyResources(this._ignorePropertiesItem, "_ignorePropertiesItem");
			// 
			// timer1
			// 
			timer1.Enabled = true;
			timer1.Interval = 250;
			timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// _toolBar
			// 
			this._toolBar.Guid = new System.Guid("0bf856f4-8a77-43b8-972b-5a6dd405802f");
			this._toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
				this._backToProjectDiffButton,
				this._forwardToObjectButton,
				this._nextDiffButton,
				this._previousDiffButton,
				this._acceptDiffBlockButton,
				this._acceptSingleDiffButton,
				this._acceptPropDiffButton,
				this._opposeChangesButton});
			resources.ApplyResources(this._toolBar, "_toolBar");
			this._toolBar.Name = "_toolBar";
			this._toolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
			// 
			// _backToProjectDiffButton
			// 
			this._backToProjectDiffButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_backToProjectDiffButton.Icon")));
			resources.ApplyResources(this._backToProjectDiffButton, "_backToProjectDiffButton");
			this._backToProjectDiffButton.Activate += new System.EventHandler(this._backToProjectDiffButton_Activate);
			// 
			// _forwardToObjectButton
			// 
			this._forwardToObjectButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_forwardToObjectButton.Icon")));
			resources.ApplyResources(this._forwardToObjectButton, "_forwardToObjectButton");
			this._forwardToObjectButton.Activate += new System.EventHandler(this._forwardToObjectButton_Activate);
			// 
			// _nextDiffButton
			// 
			this._nextDiffButton.BeginGroup = true;
			this._nextDiffButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_nextDiffButton.Icon")));
			resources.ApplyResources(this._nextDiffButton, "_nextDiffButton");
			this._nextDiffButton.Activate += new System.EventHandler(this._nextDiffButton_Activate);
			// 
			// _previousDiffButton
			// 
			this._previousDiffButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_previousDiffButton.Icon")));
			resources.ApplyResources(this._previousDiffButton, "_previousDiffButton");
			this._previousDiffButton.Activate += new System.EventHandler(this._previousDiffButton_Activate);
			// 
			// _acceptDiffBlockButton
			// 
			this._acceptDiffBlockButton.BeginGroup = true;
			this._acceptDiffBlockButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_acceptDiffBlockButton.Icon")));
			resources.ApplyResources(this._acceptDiffBlockButton, "_acceptDiffBlockButton");
			this._acceptDiffBlockButton.Activate += new System.EventHandler(this._acceptDiffBlockButton_Activate);
			// 
			// _acceptSingleDiffButton
			// 
			this._acceptSingleDiffButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_acceptSingleDiffButton.Icon")));
			resources.ApplyResources(this._acceptSingleDiffButton, "_acceptSingleDiffButton");
			this._acceptSingleDiffButton.Activate += new System.EventHandler(this._acceptSingleDiffButton_Activate);
			// 
			// _acceptPropDiffButton
			// 
			this._acceptPropDiffButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_acceptPropDiffButton.Icon")));
			resources.ApplyResources(this._acceptPropDiffButton, "_acceptPropDiffButton");
			this._acceptPropDiffButton.Activate += new System.EventHandler(this._acceptPropDiffButton_Activate);
			// 
			// _opposeChangesButton
			// 
			this._opposeChangesButton.AutoToggle = TD.SandBar.AutoToggleType.Toggle;
			this._opposeChangesButton.BeginGroup = true;
			this._opposeChangesButton.Icon = ((System.Drawing.Icon)(resources.GetObject("_opposeChangesButton.Icon")));
			resources.ApplyResources(this._opposeChangesButton, "_opposeChangesButton");
			this._opposeChangesButton.Activate += new System.EventHandler(this._opposeChangesButton_Activate);
			// 
			// statusBar1
			// 
			resources.ApplyResources(this.statusBar1, "statusBar1");
			this.statusBar1.Guid = new System.Guid("3887c9f2-488b-43d9-8728-ed08269c294d");
			this.statusBar1.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
				statusBarItem1,
				this._additionsItem,
				this._deletionsItem,
				this._changesItem});
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.OwnerForm = null;
			// 
			// _additionsItem
			// 
			this._additionsItem.ForeColor = System.Drawing.Color.Green;
			this._additionsItem.MinimumSize = 0;
			resources.ApplyResources(this._additionsItem, "_additionsItem");
			// 
			// _deletionsItem
			// 
			this._deletionsItem.ForeColor = System.Drawing.Color.Blue;
			this._deletionsItem.MinimumSize = 0;
			resources.ApplyResources(this._deletionsItem, "_deletionsItem");
			// 
			// _changesItem
			// 
			this._changesItem.ForeColor = System.Drawing.Color.Red;
			this._changesItem.MinimumSize = 0;
			resources.ApplyResources(this._changesItem, "_changesItem");
			// 
			// _hostPanel
			// 
			resources.ApplyResources(this._hostPanel, "_hostPanel");
			this._hostPanel.Name = "_hostPanel";
			// 
			// DiffView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._hostPanel);
			this.Controls.Add(statusBar2);
			this.Controls.Add(panel1);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this._toolBar);
			this.Name = "DiffView";
			panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
	#endregion
}
