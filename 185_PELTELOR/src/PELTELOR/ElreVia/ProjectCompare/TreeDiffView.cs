/*
 * Hosts a comparison of two projects: a tree of project-level differences in the left panel of a
 * split container and, in the right panel, one embedded diff viewer per opened object pair, cached
 * by the pair's left and right object GUIDs. DisplayTwoProjects builds the tree, offers to commit
 * any earlier comparison, swaps in the new projects and opens the first difference once the
 * application is idle. Moving through the tree calls DisplayTwoObjects, which reuses or creates an
 * object viewer. Accept states are synchronised in both directions between the tree and the object
 * viewers by keyboard, mouse and context-menu handlers. While a comparison is shown, object
 * manager events that would change either project are cancelled unless a commit is running, and
 * closing the view offers to commit and then finishes each cached viewer and the tree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using IObjectManager = PELTELOR.ElreVia.Core.Objects.IObjectManager;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// The view docks only as a floating window, runs no standard commands, and asks the host to
	/// commit its pending accept states before it closes.
	/// </summary>
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/project_compare.htm")] // use core's help topic and toc.
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_project_compare.htm")]
	[TypeGuid("8BDD6093-A998-483E-B4F1-FA9180272D14")]
	public class TreeDiffView : UserControl, ITreeDiffView, IView, ICloseViewOnClose, IHasCommittableChanges
	{
		public TreeDiffView()
		{
			InitializeComponent();
		}

		public Control Control					{	get { return this;	}	}

		/// <summary>
		/// Concatenates the object viewer's panes with the project viewer's, object panes first. If
		/// one side has no panes, the other side's array is returned as is, so the result is null
		/// when neither has any. For example, two object panes and one project pane give three
		/// panes, with the project pane last.
		/// </summary>
		public Control[]	Panes
		{
			get
			{
				Control[]	wantedPanes = null;
				if (_currentObjectDiffViewer != null && _currentObjectDiffViewer.Panes != null)
					wantedPanes = _currentObjectDiffViewer.Panes;

				Control[] preferredPanes = null;
				if (_currentProjectDiffViewer != null && _currentProjectDiffViewer.Panes != null)
					preferredPanes = _currentProjectDiffViewer.Panes;

				if (wantedPanes == null || wantedPanes.Length == 0)
				    return preferredPanes;
				if (preferredPanes == null || preferredPanes.Length == 0)
				    return wantedPanes;

				return wantedPanes.Concat(preferredPanes).ToArray();
			}
		}



		private ICompareProject _leftProject;
		private ICompareProject _rightProject;
		private Guid _leftObjectGuid;
		private Guid _rightObjectGuid;
		private IProjectDiffOptions _options;

		private IEmbeddedDiffViewer2 _currentObjectDiffViewer;
		/// <summary>
		/// Keyed by (left GUID, right GUID), with Guid.Empty on the side where the object is
		/// missing. Entries live until the comparison is replaced, so accept states made in an
		/// object viewer survive moving back and forth in the tree.
		/// </summary>
		private readonly LDictionary<Tuple<Guid, Guid>, IEmbeddedDiffViewer2> _cachedDiffViewers = new LDictionary<Tuple<Guid, Guid>, IEmbeddedDiffViewer2>();

		/// <summary>
		/// Created once per view; each selector may edit the list of candidate viewer factories
		/// before the first candidate is chosen in CheckAndCreateDiffViewer.
		/// </summary>
		private readonly IEnumerable<ICustomizedEmbeddedDiffViewerFactorySelector> _customizedEmbeddedDiffViewerFactorySelectors = APEnvironment.CreateCustomizedEmbeddedDiffViewerFactorySelectors();

		private ProjectDiffView _currentProjectDiffViewer;
		/// <summary>
		/// Tree selection carried from one comparison to the next, so a new comparison opens on the
		/// same object.
		/// </summary>
		private Guid _selectedObjectGuid;

		/// <summary>
		/// Set while Unload closes a project, so OnProjectClosed does not close this view because
		/// of that close.
		/// </summary>
		private bool _bDuringUnload;
		/// <summary>
		/// Set during FinishAll when committing, so the cancel checks let the resulting changes
		/// through to the compared projects.
		/// </summary>
		private bool _bDuringAccept;
		/// <summary>
		/// Set by CommitChanges when the view closes together with a project; MaybeCommitChanges
		/// then skips its prompt and finishes without committing.
		/// </summary>
		private bool _duringClose;
		/// <summary>
		/// True between SubscribeToProjectStructures and UnsubscribeFromProjectStructures, while
		/// transaction end events can reset the flag below.
		/// </summary>
		private bool _bProjectStructureSubscribed;
		/// <summary>
		/// Limits the error message in OnObjectModificationRequested to one per project-structure
		/// transaction; the transaction completed and aborted handlers clear it.
		/// </summary>
		private bool _bHadCancelledActionDuringTransaction;

		private System.ComponentModel.IContainer components;
		private SplitContainer _splitContainer;
		private ContextMenuStrip _contextMenuStrip;
		private ToolStripMenuItem _contextMenuAcceptThis;
		private ToolStripMenuItem _contextMenuRejectThis;
		private ToolStripMenuItem _contextMenuToggleThis;
		private ToolStripMenuItem _contextMenuAcceptWholeObject;
		private ToolStripMenuItem _contextMenuRejectWholeObject;
		private ToolStripMenuItem _contextMenuAcceptProject;
		private ToolStripMenuItem _contextMenuRejectProject;

		public string Caption
		{
			get { return Properties.Resources.DiffViewCaption; }
		}

		public string Description
		{
			get { return Properties.Resources.DiffViewDescription; }
		}

		public Icon SmallIcon
		{
			get { return Properties.Resources.DiffViewSmallIcon; }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; } // SmallIcon is returned instead
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}

		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.Float; }
		}

		public DockingPosition PossibleDockingPositions
		{
			get { return DockingPosition.Float; }
		}

		/// <summary>
		/// Subscribes to the frame and object manager events once the window handle exists, and
		/// OnHandleDestroyed removes the same handlers. The frame check runs first, so a frame
		/// without IFrame4 throws before any object manager handler is attached.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (APEnvironment.Engine.Frame is IFrame4)
				((IFrame4)APEnvironment.Engine.Frame).ViewClosing += new ViewCancelEventHandler(OnViewClosing);
			else
				throw new ApplicationException("DiffView requires at least IFrame4");
			APEnvironment.ObjectMgr.ObjectAdding += new ObjectAddingEventHandler(OnObjectAdding);
			APEnvironment.ObjectMgr.ObjectModificationRequested += new ObjectCancelEventHandler(OnObjectModificationRequested);
			APEnvironment.ObjectMgr.ObjectMoving += new ObjectMovingEventHandler(OnObjectMoving);
			APEnvironment.ObjectMgr.ObjectPropertyModifying += new ObjectPropertyModifyingEventHandler(OnObjectPropertyModifying);
			APEnvironment.ObjectMgr.ObjectRemoving += new ObjectCancelEventHandler(OnObjectRemoving);
			APEnvironment.ObjectMgr.ObjectRenaming += new ObjectRenamingEventHandler(OnObjectRenaming);
			APEnvironment.ObjectMgr.ProjectClosed += new ProjectClosedEventHandler(OnProjectClosed);
		    SubscribeToProjectStructures();
		}

		/// <summary>
		/// Removing a new delegate works because delegates built from the same instance method
		/// compare equal. After unsubscribing, both compared projects are unloaded, which closes or
		/// deletes them if their CompareProject flags ask for it.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			if (APEnvironment.Engine.Frame is IFrame4)
				((IFrame4)APEnvironment.Engine.Frame).ViewClosing -= new ViewCancelEventHandler(OnViewClosing);
			APEnvironment.ObjectMgr.ObjectAdding -= new ObjectAddingEventHandler(OnObjectAdding);
			APEnvironment.ObjectMgr.ObjectModificationRequested -= new ObjectCancelEventHandler(OnObjectModificationRequested);	
			APEnvironment.ObjectMgr.ObjectMoving -= new ObjectMovingEventHandler(OnObjectMoving);
			APEnvironment.ObjectMgr.ObjectPropertyModifying -= new ObjectPropertyModifyingEventHandler(OnObjectPropertyModifying);
			APEnvironment.ObjectMgr.ObjectRemoving -= new ObjectCancelEventHandler(OnObjectRemoving);
			APEnvironment.ObjectMgr.ObjectRenaming -= new ObjectRenamingEventHandler(OnObjectRenaming);
			APEnvironment.ObjectMgr.ProjectClosed -= new ProjectClosedEventHandler(OnProjectClosed);
		    UnsubscribeFromProjectStructures();

			if (_leftProject != null)
				Unload(_leftProject);
			if (_rightProject != null)
				Unload(_rightProject);
		}

		/// <summary>
		/// Returns an exception to cancel any structural change in either compared project, or null
		/// when the change may go ahead. Changes are always allowed while a commit is running,
		/// because committing writes into these projects.
		/// </summary>
		private Exception MaybeCancelStructuralChange(int nProjectHandle)
		{
			if (_bDuringAccept)
				return null;

			if ((_leftProject != null && _leftProject.ProjectHandle == nProjectHandle) ||
				(_rightProject != null && _rightProject.ProjectHandle == nProjectHandle))
			{
				return new ApplicationException(Properties.Resources.ActionCannotTakePlace);
			}

			return null;
		}

		/// <summary>
		/// Narrower than MaybeCancelStructuralChange: it refuses only changes to the object pair
		/// currently shown in the object viewer, matched by project handle and GUID on the same
		/// side.
		/// </summary>
		private Exception MaybeCancelObjectChange(int nProjectHandle, Guid objectGuid)
		{
			if (_bDuringAccept)
				return null;

			if ((_leftProject != null && _leftProject.ProjectHandle == nProjectHandle && _leftObjectGuid == objectGuid) ||
				(_rightProject != null && _rightProject.ProjectHandle == nProjectHandle && _rightObjectGuid == objectGuid))
			{
				return new ApplicationException(Properties.Resources.ActionCannotTakePlace);
			}

			return null;
		}

		/// <summary>
		/// A compared project closed by someone else makes the comparison unusable, so the view
		/// closes; ViewClosing then gives the user the chance to commit first.
		/// </summary>
		private void OnProjectClosed(Object sender, ProjectClosedEventArgs e)
		{
			if (_bDuringUnload)
				return;
			if ((_leftProject != null && _leftProject.ProjectHandle == e.ProjectHandle) ||
				(_rightProject != null && _rightProject.ProjectHandle == e.ProjectHandle))
			{
				APEnvironment.Engine.Frame.CloseView(this);
			}
		}

		private void OnObjectRenaming(Object sender, ObjectRenamingEventArgs e)
		{
			Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);
			if (ex != null)
				e.Cancel(ex);
		}

		/// <summary>
		/// Both checks run. The object check can only match something the structural check already
		/// refused, because both compare the same project handles.
		/// </summary>
		private void OnObjectRemoving(Object sender, ObjectCancelEventArgs e)
		{
			Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);
			if (ex != null)
				e.Cancel(ex);
			ex = MaybeCancelObjectChange(e.ProjectHandle, e.ObjectGuid);
			if (ex != null)
				e.Cancel(ex);
		}

		private void OnObjectPropertyModifying(Object sender, ObjectPropertyCancelEventArgs e)
		{
			Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);
			if (ex != null)
				e.Cancel(ex);
		}

		private void OnObjectMoving(Object sender, ObjectMovingEventArgs e)
		{
			Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);
			if (ex != null)
				e.Cancel(ex);
		}

		/// <summary>
		/// When the request ends up carrying an exception, the user sees its message. While
		/// subscribed to project structures, only the first refusal in a transaction is reported,
		/// so a batch of refused modifications yields one message instead of one per object.
		/// </summary>
		private void OnObjectModificationRequested(Object sender, ObjectCancelEventArgs e)
		{
			Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);
			if (ex != null)
				e.Cancel(ex);
			ex = MaybeCancelObjectChange(e.ProjectHandle, e.ObjectGuid);
			if (ex != null)
				e.Cancel(ex);

            if (e.Exception != null)
		    {
                if (_bProjectStructureSubscribed && _bHadCancelledActionDuringTransaction)
                    return;
                APEnvironment.Engine.MessageService.Error(e.Exception.Message);
                _bHadCancelledActionDuringTransaction = true;
		    }
		}

		private void OnObjectAdding(Object sender, ObjectAddingEventArgs e)
		{
			Exception ex = MaybeCancelStructuralChange(e.ProjectHandle);
			if (ex != null)
				e.Cancel(ex);
		}

		/// <summary>
		/// Subscribes the handlers on the control and, recursively, on every child control, so keys
		/// and right clicks reach this view wherever focus sits inside an embedded viewer.
		/// </summary>
		private static void AttachKeyboardEvents(Control control, KeyEventHandler handler, MouseEventHandler mouseHandler)
		{
			Debug.Assert(control != null);
			control.KeyDown += handler;
			control.MouseClick += mouseHandler;
			foreach (Control child in control.Controls)
				AttachKeyboardEvents(child, handler, mouseHandler);
		}

		/// <summary>
		/// Mirrors AttachKeyboardEvents on the same control tree; it must be called before a
		/// viewer's control is dropped, or the handlers stay attached to it.
		/// </summary>
		private static void DetachKeyboardEvents(Control control, KeyEventHandler handler, MouseEventHandler mouseHandler)
		{
			Debug.Assert(control != null);
			control.KeyDown -= handler;
			control.MouseClick -= mouseHandler;
			foreach (Control child in control.Controls)
				DetachKeyboardEvents(child, handler, mouseHandler);
		}

		/// <summary>
		/// The frame raises this for every view; only when this view closes is the commit offered.
		/// Closing the view is cancelled when the user picks Cancel at the commit prompt, or when
		/// committing throws.
		/// </summary>
		private void OnViewClosing(Object sender, ViewCancelEventArgs e)
		{
			if (e.View == this)
				e.Cancel = !MaybeCommitChanges(true);
		}

		/// <summary>
		/// Keys in the tree: Return or Right opens the selected pair, Space accepts a block,
		/// Ctrl+Space accepts a single change, and Down or Up moves to the next or previous
		/// difference. Because the handler sits on every child control, only the focused control
		/// acts. After each change the object viewer is brought in line with the tree state of the
		/// pair.
		/// </summary>
		private void OnKeyDownProjectView(Object sender, KeyEventArgs e)
		{
			if (sender is Control && ((Control)sender).Focused && _currentProjectDiffViewer != null)
			{
				if (e.KeyData == Keys.Return || e.KeyData == Keys.Right)
				{
					TryForwardToObject();
					e.Handled = true;
				}
				else if (e.KeyData == Keys.Space)
				{
					if (_currentProjectDiffViewer.CanAcceptBlock)
					{
						_currentProjectDiffViewer.AcceptBlock();
						UpdateObjectViewerAcceptState();
						e.Handled = true;
					}
				}
				else if (e.KeyData == (Keys.Space | Keys.Control))
				{
					if (_currentProjectDiffViewer.CanAcceptSingle)
					{
						_currentProjectDiffViewer.AcceptSingle();
						UpdateObjectViewerAcceptState();
						e.Handled = true;
					}
				}
				else if (e.KeyData == Keys.Down)
				{
					if (_currentProjectDiffViewer.CanNextDiff)
					{
						_currentProjectDiffViewer.NextDiff();
						UpdateObjectViewerAcceptState();
						e.Handled = true;
					}
				}
				else if (e.KeyData == Keys.Up)
				{
					if (_currentProjectDiffViewer.CanPreviousDiff)
					{
						_currentProjectDiffViewer.PreviousDiff();
						UpdateObjectViewerAcceptState();
						e.Handled = true;
					}
				}
			}
		}

		/// <summary>
		/// Asks the tree for the pair under its selection; the two integer outputs are not used.
		/// When there is a target, the pair is shown with the tree's accept state, which decides
		/// whether a newly created object viewer starts fully accepted.
		/// </summary>
		private void TryForwardToObject()
		{
			int dummy;
			Guid leftObjectGuid, rightObjectGuid;
			AcceptState state;
			if (_currentProjectDiffViewer.GetForwardToObjectTarget(out dummy, out leftObjectGuid, out dummy, out rightObjectGuid, out state))
				DisplayTwoObjects(leftObjectGuid, rightObjectGuid, state);
		}

		/// <summary>
		/// Keys in the object viewer: Back or Left returns focus to the tree, Space and Ctrl+Space
		/// accept a block or a single change and then update the tree, and Up or Down only move
		/// between differences, so the tree is left alone for them. Back and Left are marked
		/// handled even when there is no tree.
		/// </summary>
		private void OnKeyDownObjectView(Object sender, KeyEventArgs e)
		{
			if (sender is Control && ((Control)sender).Focused && _currentObjectDiffViewer != null)
			{
				if (e.KeyData == Keys.Back || e.KeyData == Keys.Left)
				{
					if (_currentProjectDiffViewer != null)
						_currentProjectDiffViewer.EmbeddedControl.Focus();
					e.Handled = true;
				}
				else if (e.KeyData == Keys.Space)
				{
					if (_currentObjectDiffViewer.CanAcceptBlock)
					{
						_currentObjectDiffViewer.AcceptBlock();
						UpdateProjectViewerAcceptState();
						e.Handled = true;
					}
				}
				else if (e.KeyData == (Keys.Space | Keys.Control))
				{
					if (_currentObjectDiffViewer.CanAcceptSingle)
					{
						_currentObjectDiffViewer.AcceptSingle();
						UpdateProjectViewerAcceptState();
						e.Handled = true;
					}
				}
				else if (e.KeyData == Keys.Down)
				{
					if (_currentObjectDiffViewer.CanNextDiff)
					{
						_currentObjectDiffViewer.NextDiff();
						e.Handled = true;
					}
				}
				else if (e.KeyData == Keys.Up)
				{
					if (_currentObjectDiffViewer.CanPreviousDiff)
					{
						_currentObjectDiffViewer.PreviousDiff();
						e.Handled = true;
					}
				}
			}
		}

		/// <summary>
		/// The object viewer's dirtiness decides the tree state of the whole pair: any accepted
		/// change marks it Yes, and none marks it No.
		/// </summary>
		private void UpdateProjectViewerAcceptState()
		{
			if (_currentObjectDiffViewer == null)
				return;
			
			bool isDirty = _currentObjectDiffViewer.IsDirty();
			if (isDirty)
				_currentProjectDiffViewer.SetAcceptState(_leftObjectGuid, _rightObjectGuid, AcceptState.Yes);
			else
				_currentProjectDiffViewer.SetAcceptState(_leftObjectGuid, _rightObjectGuid, AcceptState.No);
		}

		/// <summary>
		/// Keeps only the Yes flag of the tree state for the shown pair and pushes it to every
		/// change in the object viewer, so a pair marked accepted in the tree becomes fully
		/// accepted in its viewer and otherwise fully rejected.
		/// </summary>
		private void UpdateObjectViewerAcceptState()
		{
			if (_currentObjectDiffViewer == null)
				return;
		
			AcceptState state = _currentProjectDiffViewer.GetAcceptState(_leftObjectGuid, _rightObjectGuid);
			_currentObjectDiffViewer.SetAllAcceptStates(state & AcceptState.Yes);
		}

		public ICompareProject CreateCompareProject(int nProjectHandle, string stLabel, bool bCloseProject, bool bDeleteProject)
		{
			return new CompareProjectImpl(nProjectHandle, stLabel, bCloseProject, bDeleteProject);
		}

		public IProjectDiffOptions CreateProjectDiffOptions()
		{
			return new ProjectDiffOptions();
		}

		/// <summary>
		/// Order matters: the new tree is built and installed first, because installing it may show
		/// the commit prompt for the previous comparison.
		/// </summary>
		public void DisplayTwoProjects(ICompareProject leftProject, ICompareProject rightProject, IProjectDiffOptions options)
		{
			if (leftProject == null) throw new ArgumentNullException("leftProject");
			if (rightProject == null) throw new ArgumentNullException("rightProject");
			if (options == null) throw new ArgumentNullException("options");

			var projectDiffViewer = new ProjectDiffView();
			projectDiffViewer.ExplicitNodeExpand = true;
			projectDiffViewer.Initialize(leftProject, rightProject, options);

			// If the user cancels the commit prompt for the previous comparison, the new
			// comparison is dropped and its projects are unloaded. The old projects stay in the
			// fields, loaded and subscribed.
			if (!SetProjectDiffViewer(projectDiffViewer))
			{
				if (_leftProject.ProjectHandle != leftProject.ProjectHandle)
					Unload(leftProject);
				if (_rightProject.ProjectHandle != rightProject.ProjectHandle)
					Unload(rightProject);
				return;
			}

            // Unsubscribing must happen while the fields still hold the old projects, since
            // UnsubscribeFromProjectStructures reads them. An old project is unloaded only if its
            // handle differs from the new one on the same side, so a project reused in the new
            // comparison stays open.
            UnsubscribeFromProjectStructures();
			if (_leftProject != null && _leftProject.ProjectHandle != leftProject.ProjectHandle)
				Unload(_leftProject);
			if (_rightProject != null && _rightProject.ProjectHandle != rightProject.ProjectHandle)
				Unload(_rightProject);
			_leftProject = leftProject;
			_rightProject = rightProject;
            SubscribeToProjectStructures();

			// No object pair is shown yet; Guid.Empty keeps the object cancel checks from matching
			// any real object until DisplayTwoObjects sets the pair.
			_leftObjectGuid = Guid.Empty;
			_rightObjectGuid = Guid.Empty;
			_options = options;

			// Equality means the tree counted zero additions, deletions and changes. The richer
			// message service also receives a message key and both projects.
			if (_options.ShowProjectsAreEqualMessage)
			{
				if (projectDiffViewer.AdditionsCount == 0 && projectDiffViewer.DeletionsCount == 0 && projectDiffViewer.ChangesCount == 0)
				{
					var msgService2 = APEnvironment.Engine.MessageService as IMessageService3;
					if (msgService2 != null)
						msgService2.Information( Properties.Resources.TwoProjectsAreEqual, "TwoProjectsAreEqual", _leftProject, rightProject);
					else
						APEnvironment.Engine.MessageService.Information(Properties.Resources.TwoProjectsAreEqual);
				}
			}
			// The first difference is opened once pending UI work has run.
			Application.Idle += ApplicationIdle;
		}

		/// <summary>
		/// One-shot handler that removes itself first, so it runs once per DisplayTwoProjects call.
		/// It moves the tree to the first difference and opens that object pair.
		/// </summary>
		private void ApplicationIdle(object sender, EventArgs e)
		{
			Application.Idle -= ApplicationIdle;
			if (_currentProjectDiffViewer != null && _currentProjectDiffViewer.CanNextDiff)
			{
				_currentProjectDiffViewer.NextDiff();
				TryForwardToObject();
			}
		}

        /// <summary>
        /// Projects with a negative handle, or whose structure is not IProjectStructure4, are
        /// skipped. The flag is set even if nothing was subscribed.
        /// </summary>
        private void SubscribeToProjectStructures()
        {
            if (_leftProject != null && _leftProject.ProjectHandle >= 0)
            {
                var ps = APEnvironment.ObjectMgr.GetProjectStructure(_leftProject.ProjectHandle) as IProjectStructure4;
                if (ps != null)
                {
                    ps.TransactionCompleted += PSTransactionCompleted;
                    ps.TransactionAborted += PSTransactionAborted;
                }
            }
            if (_rightProject != null && _rightProject.ProjectHandle >= 0)
            {
                var ps = APEnvironment.ObjectMgr.GetProjectStructure(_rightProject.ProjectHandle) as IProjectStructure4;
                if (ps != null)
                {
                    ps.TransactionCompleted += PSTransactionCompleted;
                    ps.TransactionAborted += PSTransactionAborted;
                }
            }
            _bProjectStructureSubscribed = true;
        }

        private void PSTransactionAborted(object sender, PSAbortEventArgs e)
        {
            _bHadCancelledActionDuringTransaction = false;
        }

        private void PSTransactionCompleted(object sender, PSChangedEventArgs e)
        {
            _bHadCancelledActionDuringTransaction = false;
        }

        /// <summary>
        /// The flag is cleared first. A project that no longer exists is skipped, so its structure
        /// is not looked up after it has closed.
        /// </summary>
        private void UnsubscribeFromProjectStructures()
        {
            _bProjectStructureSubscribed = false;

            if (_leftProject != null && _leftProject.ProjectHandle >= 0 &&
                APEnvironment.ObjectMgr.ExistsProject(_leftProject.ProjectHandle))
            {
                var ps = APEnvironment.ObjectMgr.GetProjectStructure(_leftProject.ProjectHandle) as IProjectStructure4;
                if (ps != null)
                {
                    ps.TransactionCompleted -= PSTransactionCompleted;
                    ps.TransactionAborted -= PSTransactionAborted;
                }
            }
            if (_rightProject != null && _rightProject.ProjectHandle >= 0 &&
                APEnvironment.ObjectMgr.ExistsProject(_rightProject.ProjectHandle))
            {
                var ps = APEnvironment.ObjectMgr.GetProjectStructure(_rightProject.ProjectHandle) as IProjectStructure4;
                if (ps != null)
                {
                    ps.TransactionCompleted -= PSTransactionCompleted;
                    ps.TransactionAborted -= PSTransactionAborted;
                }
            }
        }

		/// <summary>
		/// A cached viewer keeps its own accept states; only a newly created viewer is fully
		/// accepted, and only when the tree says Yes for the pair. The pair fields are set after
		/// the viewer is installed.
		/// </summary>
		private void DisplayTwoObjects(Guid leftObjectGuid, Guid rightObjectGuid, AcceptState state)
		{
			IEmbeddedDiffViewer2 viewer;
			bool bCached;
			GetOrCreateViewer(leftObjectGuid, rightObjectGuid, out viewer, out bCached);
			bool acceptAll = (!bCached && state == AcceptState.Yes);
			SetObjectDiffViewer(viewer, bCached, acceptAll);
			_leftObjectGuid = leftObjectGuid;
			_rightObjectGuid = rightObjectGuid;
		}

		/// <summary>
		/// Creation failures, including exceptions from the failure callback or from
		/// CheckAndCreateDiffViewer, become an ExceptionDiffViewer. That viewer is cached like any
		/// other and the pair is marked as failed in the tree, so a failing pair is not rebuilt
		/// each time it is selected.
		/// </summary>
		private void GetOrCreateViewer(Guid leftObjectGuid, Guid rightObjectGuid, out IEmbeddedDiffViewer2 viewer, out bool bCached)
		{
			bCached = _cachedDiffViewers.TryGetValue(Tuple.Create(leftObjectGuid, rightObjectGuid), out viewer);
			if (!bCached)
			{
				try
				{
					IEnumerable<Exception> exceptions = CheckMarkAsFailureCallback(leftObjectGuid, rightObjectGuid);
					if (exceptions != null && exceptions.Any())
						viewer = new ExceptionDiffViewer(exceptions);
					else
						viewer = CheckAndCreateDiffViewer(leftObjectGuid, rightObjectGuid);
				}
				catch (Exception exc)
				{
					viewer = new ExceptionDiffViewer(new[] {exc});
				}

				Debug.Assert(viewer != null, "Viewer is null!");

				if (viewer is ExceptionDiffViewer)
					_currentProjectDiffViewer.MarkAsFailure(leftObjectGuid, rightObjectGuid, ((ExceptionDiffViewer)viewer).Exceptions);

				_cachedDiffViewers.Add(Tuple.Create(leftObjectGuid, rightObjectGuid), viewer);
			}
		}

		/// <summary>
		/// Lets the caller of DisplayTwoProjects veto a pair by returning exceptions; a null or
		/// empty result means the pair is shown normally.
		/// </summary>
		private IEnumerable<Exception> CheckMarkAsFailureCallback(Guid leftObjectGuid, Guid rightObjectGuid)
		{
			if (_options.MarkAsFailureCallback != null)
				return _options.MarkAsFailureCallback(leftObjectGuid, rightObjectGuid);

			return null;
		}

		/// <summary>
		/// Builds a viewer in this order: access checks on both sides, then the one-sided viewer
		/// for an object on only one side, then a type check, then factory selection, wrapping and
		/// display mode.
		/// </summary>
		private IEmbeddedDiffViewer2 CheckAndCreateDiffViewer(Guid leftObjectGuid, Guid rightObjectGuid)
		{
			//	we do a global permissions check here
			//	explanation:
			//	if we change one side, then then object editor is read-only in the first place.
			//	so if I would change an object, then it would only need to be checked on the changed side 
			//	(surely if a discretization manager matters when loading the imagepool, but I rather would not do that implicitly 
			//	(the plug-in which makes use of that feature could do this). 
			//	the other side can be ommitted (conversion in the other direction should be possible in any case).
			//	
			//	In the current feature there is no explicit target side. The only way to guess that would be to look at the
			//	project’s combined check-out state.


			Exception ex = APEnvironment.Engine.CheckObjectAccess(_leftProject.ProjectHandle, leftObjectGuid, 0);
			if (ex != null)
				return new ExceptionDiffViewer(new[] { ex });
			ex = APEnvironment.Engine.CheckObjectAccess(_rightProject.ProjectHandle, rightObjectGuid, 0);
			if(ex != null)
                return new ExceptionDiffViewer(new[] { ex });


			// Guid.Empty marks the missing side, as the tree reports it; the flag passed to the
			// viewer tells which side holds the object.
			if (leftObjectGuid == Guid.Empty) // the object was only on the right
			{
				var oneSideViewer = new AddedOrRemovedObjectDiffViewer(_leftProject.ProjectHandle, _rightProject.ProjectHandle, rightObjectGuid, true);
				oneSideViewer.AcceptStateChanged += AcceptStateChanged;
				return oneSideViewer;
			}
			if (rightObjectGuid == Guid.Empty) // the object was only on the left
			{
				var oneSideViewer = new AddedOrRemovedObjectDiffViewer(_leftProject.ProjectHandle, _rightProject.ProjectHandle, leftObjectGuid, false);
				oneSideViewer.AcceptStateChanged += AcceptStateChanged;
				return oneSideViewer;
			}
			// Both sides must share the object type and have embedded type arrays of equal length
			// with matching entries in the same order. For example, left types [A, B] against
			// right [A, C] fail at index 1. A null array on either side also fails, and the thrown
			// exception is turned into an ExceptionDiffViewer by GetOrCreateViewer.
			IMetaObjectStub mosLeft = APEnvironment.ObjectMgr.GetMetaObjectStub(_leftProject.ProjectHandle, leftObjectGuid);
			IMetaObjectStub mosRight = APEnvironment.ObjectMgr.GetMetaObjectStub(_rightProject.ProjectHandle, rightObjectGuid);
			bool bEmbeddedTypesOK = mosLeft.ObjectType == mosRight.ObjectType &&
									mosLeft.EmbeddedObjectTypes != null &&
									mosRight.EmbeddedObjectTypes != null &&
									mosLeft.EmbeddedObjectTypes.Length == mosRight.EmbeddedObjectTypes.Length;
			if (bEmbeddedTypesOK && mosLeft.EmbeddedObjectTypes != null)
			{
				for (int i = 0; i < mosLeft.EmbeddedObjectTypes.Length; i++)
				{
					if (mosLeft.EmbeddedObjectTypes[i] != mosRight.EmbeddedObjectTypes[i])
					{
						bEmbeddedTypesOK = false;
						break;
					}
				}
			}
			if (!bEmbeddedTypesOK)
			{
				throw new InvalidOperationException(Properties.Resources.CannotCompareDifferentObjectTypes);
			}

			// GenericDiffViewFactory is excluded here and used only as the fallback. Candidates
			// are kept as type GUIDs so the selectors can reorder, add or remove them; the first
			// remaining GUID picks the factory.
			var candidates =
				APEnvironment.CreateEmbeddedDiffViewerFactories()
					.Where(c => c as GenericDiffViewFactory == null)
					.Where(c => c.AcceptsObjectType(mosLeft.ObjectType, mosLeft.EmbeddedObjectTypes))
					.Select(c => TypeGuidAttribute.FromObject(c).Guid)
					.ToList();

			foreach (var viewerFactorySelector in _customizedEmbeddedDiffViewerFactorySelectors)
				viewerFactorySelector.EditEmbeddedDiffViewerFactoryList(candidates, mosLeft.ObjectType,
					mosLeft.EmbeddedObjectTypes);

			var factory = candidates.Count == 0
				? new GenericDiffViewFactory()
				: APEnvironment.CreateEmbeddedDiffViewerFactory(candidates[0]);

			var rawViewer = factory.Create(_leftProject.ProjectHandle, leftObjectGuid, _rightProject.ProjectHandle, rightObjectGuid, _options.IgnoreWhitespace, _options.IgnoreComments, _options.IgnoreProperties, _leftProject.Label, _rightProject.Label);

			// A viewer that lacks IEmbeddedDiffViewer2, or is a read-only IEmbeddedDiffViewer3, is
			// wrapped so that accept states can still be tracked and reported for it.
			var viewer = rawViewer as IEmbeddedDiffViewer2;
			var mergeViewer = rawViewer as IEmbeddedDiffViewer3;
			if (viewer == null || (mergeViewer != null && mergeViewer.ReadOnly))
			{
				// Wrap original IDiffViewer in EmbeddedDiffViewerWrapper
				var wrapper = new EmbeddedDiffViewerWrapper(rawViewer, _leftProject.ProjectHandle, leftObjectGuid,  _rightProject.ProjectHandle, rightObjectGuid);
				wrapper.AcceptStateChanged += AcceptStateChanged;
				viewer = wrapper;
			}

			// Graphical display wins when supported; if the viewer is not already graphical it is
			// switched to the synchronised graphical mode. Otherwise a text-capable viewer not
			// already in text mode gets the synchronised text mode.
			if (viewer.SupportedDisplayModes.HasFlag(DiffDisplayMode.Graphical))
			{
				if (viewer.CurrentDisplayMode != DiffDisplayMode.Graphical)
					viewer.SetDisplayMode(DiffDisplayMode.GraphicalDataSync);

				return viewer;
			}

			// the IEmbeddedDiffViewer is assumed to always support DiffDisplayMode.Text but should remain it's display mode
			if (viewer.SupportedDisplayModes.HasFlag(DiffDisplayMode.Text))
			{
				if (viewer.CurrentDisplayMode != DiffDisplayMode.Text)
					viewer.SetDisplayMode(DiffDisplayMode.TextDataSync);
			}
			return viewer;
		}

		/// <summary>
		/// Wired to one-sided and wrapped viewers, whose accept changes would otherwise not reach
		/// the tree.
		/// </summary>
		private void AcceptStateChanged(object sender, EventArgs eventArgs)
		{
			UpdateProjectViewerAcceptState();
		}

		/// <summary>
		/// The view counts as dirty when the tree or any cached object viewer holds accepted
		/// changes, including viewers no longer on screen.
		/// </summary>
		public bool IsDirty()
		{
			return (_currentProjectDiffViewer != null && _currentProjectDiffViewer.IsDirty())
                || _cachedDiffViewers.Values.Any(dv => dv.IsDirty());
		}

		/// <summary>
		/// Any failure while closing or deleting is swallowed, and finally clears the unload flag
		/// even after the early return for a project that is no longer open.
		/// </summary>
		private void Unload(ICompareProject compareProject)
		{
			if (compareProject == null)
				return;
			try
			{
				_bDuringUnload = true;
				IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(compareProject.ProjectHandle);
				if (project == null)
					return;
				if (compareProject.CloseProject)
					project.Close();
				if (compareProject.DeleteProject)
					File.Delete(project.Path);
			}
			catch
			{
			}
			finally
			{
				_bDuringUnload = false;
			}
		}

		/// <summary>
		/// Returns false only when the user cancels, or committing fails, at the prompt for the
		/// previous comparison; the previous tree and its object viewers then stay on screen. The
		/// finally block restores layout and cursor on every path, including that early return.
		/// </summary>
		private bool SetProjectDiffViewer(ProjectDiffView projectDiffViewer)
		{
			if (_currentProjectDiffViewer == projectDiffViewer)
				return true;
			try
			{
				Cursor = Cursors.WaitCursor;
				SuspendLayout();
				if (_currentProjectDiffViewer != null)
				{
					if (!MaybeCommitChanges(true))
						return false;
					// Finishing removed the view-closing handler; it is needed again for the new comparison.
					if (IsHandleCreated && APEnvironment.Engine.Frame is IFrame4)
						((IFrame4)APEnvironment.Engine.Frame).ViewClosing += new ViewCancelEventHandler(OnViewClosing);
					// The object viewers belong to the finished comparison and are removed with it.
					if (_currentObjectDiffViewer != null)
						DetachKeyboardEvents(_currentObjectDiffViewer.EmbeddedControl, OnKeyDownObjectView, MouseClickObjectHandler);
					// The object viewers belong to the finished comparison; their controls are
					// disposed and the cache is emptied so no old pair can be reused.
					_currentObjectDiffViewer = null;
					_splitContainer.Panel2.Controls.Clear();
					foreach (var cachedViewer in _cachedDiffViewers.Values)
						((Control)cachedViewer.EmbeddedControl).Dispose();
					_cachedDiffViewers.Clear();
					// Saved before the old tree is dropped and applied to the new tree after it is
					// filled.
					_selectedObjectGuid = _currentProjectDiffViewer.SelectedObjectGuid;
					_currentProjectDiffViewer.TreeClick -= OnProjectDiffViewTreeClick;
					DetachKeyboardEvents(_currentProjectDiffViewer.EmbeddedControl, OnKeyDownProjectView, MouseClickProjectHandler);
					_splitContainer.Panel1.Controls.Clear();
					if (_currentProjectDiffViewer.EmbeddedControl != null)
						_currentProjectDiffViewer.EmbeddedControl.Dispose();
					_currentProjectDiffViewer = null;
				}
				if (projectDiffViewer != null)
				{
					var c = projectDiffViewer.EmbeddedControl;
					c.Dock = DockStyle.Fill;
					_splitContainer.Panel1.Controls.Add(c);
					_currentProjectDiffViewer = projectDiffViewer;

					// Contents are filled only after the tree is set to text mode and placed in
					// the panel.
					_currentProjectDiffViewer.SetDisplayMode(DiffDisplayMode.Text);
					_currentProjectDiffViewer.UpdateContents(true);
					AttachKeyboardEvents(_currentProjectDiffViewer.EmbeddedControl, OnKeyDownProjectView, MouseClickProjectHandler);
					_currentProjectDiffViewer.EmbeddedControl.Focus();
					_currentProjectDiffViewer.SelectedObjectGuid = _selectedObjectGuid;
					_currentProjectDiffViewer.TreeClick += OnProjectDiffViewTreeClick;
				}
				return true;
			}
			finally
			{
				ResumeLayout();
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Cached viewers already sit in the right panel, so they are only brought to the front
		/// with child index 0; new ones are added, filled, and, if requested, fully accepted. All
		/// viewer controls share the panel with Fill docking, and the front one is the one visible.
		/// </summary>
		private void SetObjectDiffViewer(IEmbeddedDiffViewer2 objectDiffViewer, bool bCached, bool bAcceptAll)
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				if (_currentObjectDiffViewer == objectDiffViewer)
					return;
				if (_currentObjectDiffViewer != null)
				{
					if (_currentObjectDiffViewer.EmbeddedControl != null)
						DetachKeyboardEvents(_currentObjectDiffViewer.EmbeddedControl, OnKeyDownObjectView, MouseClickObjectHandler);
					_currentObjectDiffViewer = null;
				}
				if (objectDiffViewer != null)
				{
					objectDiffViewer.EmbeddedControl.Dock = DockStyle.Fill;
					if (!bCached)
						_splitContainer.Panel2.Controls.Add((Control)objectDiffViewer.EmbeddedControl);
					_splitContainer.Panel2.Controls.SetChildIndex((Control)objectDiffViewer.EmbeddedControl, 0);
					_currentObjectDiffViewer = objectDiffViewer;

					if (!bCached)
						_currentObjectDiffViewer.UpdateContents(true);
					AttachKeyboardEvents(_currentObjectDiffViewer.EmbeddedControl, OnKeyDownObjectView, MouseClickObjectHandler);

					_currentObjectDiffViewer.EmbeddedControl.Focus();

					if (bAcceptAll && !bCached)
						AcceptAllChanges(objectDiffViewer);
				}
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		void OnProjectDiffViewTreeClick(Object sender, EventArgs e)
		{
			TryForwardToObject();
		}

		/// <summary>
		/// Shows a Yes/No(/Cancel) prompt only when there are accepted changes and the view is not
		/// closing with its project; otherwise it finishes without committing. It returns false on
		/// Cancel or when finishing throws, after showing the error, which callers use to cancel
		/// closing or replacing the comparison.
		/// </summary>
		private bool MaybeCommitChanges(bool allowCancel)
		{
			try
			{
				if (IsDirty() && !_duringClose)
				{
					var promptChoice = allowCancel ? PromptChoice.YesNoCancel : PromptChoice.YesNo;
					switch (APEnvironment.Engine.MessageService.Prompt(Properties.Resources.PromptCommitChanges, promptChoice, PromptResult.Yes))
					{
						case PromptResult.Yes:
							FinishAll(true);
							return true;
						case PromptResult.No:
							FinishAll(false);
							return true;
						default: // Cancel
							return false;
					}
				}
				else
				{
					FinishAll(false);
					return true;
				}
			}
			catch (Exception exc)
			{
				APEnvironment.Engine.MessageService.Error(exc.Message);
				return false;
			}
		}

		public void Finish(bool bCommit)
		{
			FinishAll(bCommit);
		}

		/// <summary>
		/// Each cached viewer is finished first and the left GUID of its pair is collected; the
		/// tree is then finished with a membership test over those GUIDs. Pairs whose object exists
		/// only on the right add Guid.Empty to that set. The accept flag is cleared in finally even
		/// if a viewer throws.
		/// </summary>
		private void FinishAll(bool bCommit)
		{
			try
			{
				if (APEnvironment.Engine.Frame is IFrame4)
					((IFrame4)APEnvironment.Engine.Frame).ViewClosing -= new ViewCancelEventHandler(OnViewClosing);
				var cachedObjects = new Set<Guid>();
				_bDuringAccept = bCommit;
				foreach (var kvp in _cachedDiffViewers)
				{
					kvp.Value.Finish(bCommit);
					cachedObjects.Add(kvp.Key.Item1);
				}
				_currentProjectDiffViewer.Finish(bCommit, cachedObjects.Contains, true);
			}
			finally
			{
				_bDuringAccept = false;
			}
		}

		/// <summary>
		/// Only the left project's handle triggers the commit; for any other handle, including the
		/// right project's, the call returns true without prompting. When closing with the project
		/// succeeds, the view closes without a second prompt.
		/// </summary>
		public bool CommitChanges(int projectHandle, bool duringProjectClose, bool allowCancel)
		{
			if (_leftProject != null && _leftProject.ProjectHandle == projectHandle)
			{
				bool result = MaybeCommitChanges(allowCancel);
				if (result)
				{
					if (duringProjectClose)
					{
						_duringClose = true;
						APEnvironment.Engine.Frame.CloseView(this);
					}
				}
				return result;
			}
			else
				return true;
		}

		/// <summary>
		/// Changes only the tree's states; cached object viewers keep theirs.
		/// </summary>
		public void SetAllAccepted(AcceptState state = AcceptState.Yes)
		{
			_currentProjectDiffViewer.SetAllAcceptStates(state);
		}

		private static void AcceptAllChanges(IEmbeddedDiffViewer2 viewer)
		{
			viewer.SetAllAcceptStates(AcceptState.Yes);
		}


		#region contextMenu

		/// <summary>
		/// The menu's Tag records which viewer opened it, so the whole-object handlers know whether
		/// to act on the shown object or on the tree selection. Single-change items are hidden in
		/// the tree, and accept or reject for the whole object is offered against the current tree
		/// state.
		/// </summary>
		void MouseClickProjectHandler(Object sender, MouseEventArgs args)
		{
			if (args.Button != MouseButtons.Right)
				return;

			_contextMenuStrip.Tag = _currentProjectDiffViewer;

			bool anyAcceptable = _currentProjectDiffViewer.CanAcceptBlock || _currentProjectDiffViewer.CanAcceptSingle;

			_contextMenuAcceptThis.Visible = _contextMenuRejectThis.Visible = false;
			_contextMenuToggleThis.Visible = false;
			_contextMenuAcceptWholeObject.Visible = anyAcceptable && _currentProjectDiffViewer.CurrentAcceptState == AcceptState.No;
			_contextMenuRejectWholeObject.Visible = anyAcceptable && _currentProjectDiffViewer.CurrentAcceptState != AcceptState.No;
			_contextMenuAcceptProject.Visible = _contextMenuRejectProject.Visible = true;
			_contextMenuStrip.Show((Control)sender, args.Location);
		}

		/// <summary>
		/// Wrapped viewers offer only the toggle item, while other viewers offer accept or reject
		/// depending on the current state. Project-wide items are hidden here.
		/// </summary>
		void MouseClickObjectHandler(Object sender, MouseEventArgs args)
		{
			if (args.Button != MouseButtons.Right)
				return;

			_contextMenuStrip.Tag = _currentObjectDiffViewer;

			bool anyAcceptable = _currentObjectDiffViewer.CanAcceptBlock || _currentObjectDiffViewer.CanAcceptSingle;
			var mergeViewer = _currentObjectDiffViewer as IEmbeddedDiffViewerWrapper;
			_contextMenuAcceptThis.Visible = anyAcceptable && mergeViewer == null && _currentObjectDiffViewer.CurrentAcceptState == AcceptState.No;
			_contextMenuRejectThis.Visible = anyAcceptable && mergeViewer == null && _currentObjectDiffViewer.CurrentAcceptState != AcceptState.No;
			_contextMenuToggleThis.Visible = anyAcceptable && mergeViewer != null;
			_contextMenuAcceptWholeObject.Visible = _contextMenuRejectWholeObject.Visible = true;
			_contextMenuAcceptProject.Visible = _contextMenuRejectProject.Visible = false;
			_contextMenuStrip.Show((Control)sender, args.Location);
		}

		/// <summary>
		/// Prefers a single change over a block, then reports the object's new dirtiness to the
		/// tree.
		/// </summary>
		void ContextMenuAcceptAnyClick(Object sender, EventArgs e)
		{
			Debug.Assert(_contextMenuStrip.Tag == _currentObjectDiffViewer);
			if (_currentObjectDiffViewer.CanAcceptSingle)
				_currentObjectDiffViewer.AcceptSingle();
			else
				_currentObjectDiffViewer.AcceptBlock();
			UpdateProjectViewerAcceptState();
		}

		/// <summary>
		/// From the object viewer it accepts every change of the shown pair. From the tree it
		/// targets the selected pair and updates a cached viewer if one exists; otherwise only the
		/// tree state changes, and the viewer created later starts fully accepted through
		/// DisplayTwoObjects.
		/// </summary>
		void ContextMenuAcceptWholeObjectClick(Object sender, EventArgs e)
		{
			if (_contextMenuStrip.Tag == _currentObjectDiffViewer)
			{
				if (_currentObjectDiffViewer != null)
					_currentObjectDiffViewer.SetAllAcceptStates(AcceptState.Yes);
				_currentProjectDiffViewer.SetAcceptState(_leftObjectGuid, _rightObjectGuid, AcceptState.Yes);
			}
			else
			{
				int dummy;
				Guid leftObjectGuid, rightObjectGuid;
				AcceptState state;
				if (_currentProjectDiffViewer.GetForwardToObjectTarget(out dummy, out leftObjectGuid, out dummy, out rightObjectGuid, out state))
				{
					IEmbeddedDiffViewer2 viewer;
					if (_cachedDiffViewers.TryGetValue(Tuple.Create(leftObjectGuid, rightObjectGuid), out viewer))
						viewer.SetAllAcceptStates(AcceptState.Yes);
					_currentProjectDiffViewer.SetAcceptState(leftObjectGuid, rightObjectGuid, AcceptState.Yes);
				}
			}
		}

		/// <summary>
		/// Mirrors ContextMenuAcceptWholeObjectClick with the No state.
		/// </summary>
		void ContextMenuRejectWholeObjectClick(Object sender, EventArgs e)
		{
			if (_contextMenuStrip.Tag == _currentObjectDiffViewer)
			{
				if (_currentObjectDiffViewer != null)
					_currentObjectDiffViewer.SetAllAcceptStates(AcceptState.No);
				_currentProjectDiffViewer.SetAcceptState(_leftObjectGuid, _rightObjectGuid, AcceptState.No);
			}
			else
			{
				int dummy;
				Guid leftObjectGuid, rightObjectGuid;
				AcceptState state;
				if (_currentProjectDiffViewer.GetForwardToObjectTarget(out dummy, out leftObjectGuid, out dummy, out rightObjectGuid, out state))
				{
					IEmbeddedDiffViewer2 viewer;
					if (_cachedDiffViewers.TryGetValue(Tuple.Create(leftObjectGuid, rightObjectGuid), out viewer))
						viewer.SetAllAcceptStates(AcceptState.No);
					_currentProjectDiffViewer.SetAcceptState(leftObjectGuid, rightObjectGuid, AcceptState.No);
				}
			}
		}

		/// <summary>
		/// Sets the whole tree and every cached object viewer to accepted; viewers not yet created
		/// follow the tree state when opened.
		/// </summary>
		void ContextMenuAcceptProjectClick(Object sender, EventArgs e)
		{
			Debug.Assert(_contextMenuStrip.Tag == _currentProjectDiffViewer);
			_currentProjectDiffViewer.SetAllAcceptStates(AcceptState.Yes);
			foreach (var viewer in _cachedDiffViewers.Values)
				viewer.SetAllAcceptStates(AcceptState.Yes);
		}

		/// <summary>
		/// Sets the whole tree and every cached object viewer to rejected.
		/// </summary>
		void ContextMenuRejectProjectClick(Object sender, EventArgs e)
		{
			Debug.Assert(_contextMenuStrip.Tag == _currentProjectDiffViewer);
			_currentProjectDiffViewer.SetAllAcceptStates(AcceptState.No);
			foreach (var viewer in _cachedDiffViewers.Values)
				viewer.SetAllAcceptStates(AcceptState.No);
		}

		#endregion

		#region designer

		/// <summary>
		/// The components container owns the context menu strip, which is disposed with it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the split container and the context menu. The three single-change items all call
		/// ContextMenuAcceptAnyClick, and which of them shows is decided in
		/// MouseClickObjectHandler.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(TreeDiffView));
			_splitContainer = new SplitContainer();
			_contextMenuStrip = new ContextMenuStrip(components);
			_contextMenuAcceptThis = new ToolStripMenuItem();
			_contextMenuRejectThis = new ToolStripMenuItem();
			_contextMenuToggleThis = new ToolStripMenuItem();
			_contextMenuAcceptWholeObject = new ToolStripMenuItem();
			_contextMenuRejectWholeObject = new ToolStripMenuItem();
			_contextMenuAcceptProject = new ToolStripMenuItem();
			_contextMenuRejectProject = new ToolStripMenuItem();
			((System.ComponentModel.ISupportInitialize)_splitContainer).BeginInit();
			_splitContainer.SuspendLayout();
			_contextMenuStrip.SuspendLayout();
			SuspendLayout();

			resources.ApplyResources(_splitContainer, "_splitContainer");
			_splitContainer.Name = "_splitContainer";

			resources.ApplyResources(_contextMenuStrip, "_contextMenuStrip");
			_contextMenuStrip.Items.AddRange(new ToolStripItem[] {
				_contextMenuAcceptThis,
				_contextMenuRejectThis,
				_contextMenuToggleThis,
				_contextMenuAcceptWholeObject,
				_contextMenuRejectWholeObject,
				_contextMenuAcceptProject,
				_contextMenuRejectProject});
			_contextMenuStrip.Name = "_contextMenuStrip";

			_contextMenuAcceptThis.Name = "_contextMenuAcceptThis";
			resources.ApplyResources(_contextMenuAcceptThis, "_contextMenuAcceptThis");
			_contextMenuAcceptThis.Click += new EventHandler(ContextMenuAcceptAnyClick);

			_contextMenuRejectThis.Name = "_contextMenuRejectThis";
			resources.ApplyResources(_contextMenuRejectThis, "_contextMenuRejectThis");
			_contextMenuRejectThis.Click += new EventHandler(ContextMenuAcceptAnyClick);

			_contextMenuToggleThis.Name = "_contextMenuToggleThis";
			resources.ApplyResources(_contextMenuToggleThis, "_contextMenuToggleThis");
			_contextMenuToggleThis.Click += new EventHandler(ContextMenuAcceptAnyClick);

			_contextMenuAcceptWholeObject.Name = "_contextMenuAcceptWholeObject";
			resources.ApplyResources(_contextMenuAcceptWholeObject, "_contextMenuAcceptWholeObject");
			_contextMenuAcceptWholeObject.Click += new EventHandler(ContextMenuAcceptWholeObjectClick);

			_contextMenuRejectWholeObject.Name = "_contextMenuRejectWholeObject";
			resources.ApplyResources(_contextMenuRejectWholeObject, "_contextMenuRejectWholeObject");
			_contextMenuRejectWholeObject.Click += new EventHandler(ContextMenuRejectWholeObjectClick);

			_contextMenuAcceptProject.Name = "_contextMenuAcceptProject";
			resources.ApplyResources(_contextMenuAcceptProject, "_contextMenuAcceptProject");
			_contextMenuAcceptProject.Click += new EventHandler(ContextMenuAcceptProjectClick);

			_contextMenuRejectProject.Name = "_contextMenuRejectProject";
			resources.ApplyResources(_contextMenuRejectProject, "_contextMenuRejectProject");
			_contextMenuRejectProject.Click += new EventHandler(ContextMenuRejectProjectClick);

			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_splitContainer);
			Name = "TreeDiffView";
			((System.ComponentModel.ISupportInitialize)_splitContainer).EndInit();
			_splitContainer.ResumeLayout(false);
			_contextMenuStrip.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion
	}
}
