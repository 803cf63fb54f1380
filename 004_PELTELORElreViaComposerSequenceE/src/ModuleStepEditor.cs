/*
 * Shows a module instance and its sub-modules as a grid of sequence steps and edits them with undo
 * support. Reload or ReloadWithObject walks the instance tree twice: once to make one SequenceStep
 * per instance GUID, and once to link each step to the step that follows it. It then assigns grid
 * X/Y positions, centres each row and hands all steps to the graphics control. Edits to names,
 * parameters, comments, IO mappings, removal and paste are wrapped in undoable actions on the
 * editor's own undo manager. Project-structure, option and online events trigger rebuilds, and the
 * online state blocks editing commands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.OnlineUI;

using GH = PELTELOR.ElreVia.ModuleStepExtension.ComposerH.ModuleHelpers;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ModuleStepExtension.ComposerH;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
	public class ModuleStepEditor : UserControl, IModuleStepEditor, IModuleInstanceSubeditor, IPrintableEx
	{
		#region Initialization
		/// <summary>
		/// Shared by every editor instance, so a copy in one editor can be pasted in another. It is
		/// rewound after each paste so it can be pasted again.
		/// </summary>
		private static Stream s_PasteStream;
		/// <summary>
		/// Number of top-level nodes written to s_PasteStream. PasteStreamToNode uses it to find
		/// the pasted nodes again for undo.
		/// </summary>
		private static int s_iPasteRootNodes = 0;

		private int m_nProj;

		private IModuleInstanceEditor m_MIE;
		private IModuleInstanceObject m_ModuleInstance;
		private IUndoManager m_UndoMng;

		/// <summary>
		/// One step per module-instance GUID. It is rebuilt from scratch on every reload and
		/// cleared on unlog.
		/// </summary>
		private Dictionary<Guid, ISequenceStep> m_SequenceLookUp;
		/// <summary>
		/// Step for the displayed instance itself. Layout starts from it.
		/// </summary>
		private ISequenceStep m_StartSeq;

		/// <summary>
		/// While true, structure changes under this instance do not clear the undo history (see
		/// OnProjectStructureChanged).
		/// </summary>
		private bool m_bMSEEdit = false;

		private OnlineState m_OnlineState;

		/// <summary>
		/// Makes UnlogEvents run its body only once, whether it is reached from HandleDestroyed or
		/// from Dispose.
		/// </summary>
		private bool m_bDisposed = false;

		/// <summary>
		/// The project whose structure event was subscribed. It is stored so the handler is removed
		/// from that same project later.
		/// </summary>
		private int m_nStructureProj;
		private bool m_bStructureAttached = false;

		private System.ComponentModel.IContainer components = null;

		private MSEGfxControl m_MSEGfxControl;

		/// <summary>
		/// Shared by both constructors. It subscribes to project, option and online events and
		/// creates the undo manager. Every subscription here is undone in UnlogEvents.
		/// </summary>
		private void InitializeModuleStepEditor()
		{
			InitializeComponent();
			this.m_SequenceLookUp = new Dictionary<Guid, ISequenceStep>();

			APEnvironment.ObjectMgr.ProjectClosing += OnProjectClosing;
			m_nStructureProj = Common.PrimaryProject().Handle;
			APEnvironment.ObjectMgr.GetProjectStructure(m_nStructureProj).Changed += OnProjectStructureChanged;
			m_bStructureAttached = true;
			APEnvironment.OptionStorage.OptionChanged += OnOptionChanged;
			this.m_UndoMng = APEnvironment.CreateUndoMgr();
			APEnvironment.OnlineMgr.AfterApplicationLogin += OnApplicationStateChanged;
			APEnvironment.OnlineMgr.AfterApplicationLogout += OnApplicationStateChanged;
			APEnvironment.OnlineMgr.AfterApplicationDownload2 += OnApplicationStateChanged;
			APEnvironment.OnlineMgr.ApplicationStateChanged += OnApplicationStateChanged;

			this.HandleDestroyed += OnHandleDestroyed;
			m_bDisposed = false;
		}

		/// <summary>
		/// With this constructor m_MIE stays null, so Reload stores the object but builds no
		/// sequence.
		/// </summary>
		public ModuleStepEditor()
		{
			InitializeModuleStepEditor();
		}

		public ModuleStepEditor(IModuleInstanceEditor MIE)
		{
			m_MIE = MIE;
			InitializeModuleStepEditor();
		}

		private void OnHandleDestroyed(object sender, EventArgs e)
		{
			// Events are detached when the window handle goes away, not only on Dispose.
			UnlogEvents(true);
		}

		private void UnlogEvents(bool disposing)
		{
			if (!m_bDisposed)
			{
				APEnvironment.OnlineMgr.AfterApplicationLogin -= OnApplicationStateChanged;
				APEnvironment.OnlineMgr.AfterApplicationLogout -= OnApplicationStateChanged;
				APEnvironment.OnlineMgr.AfterApplicationDownload2 -= OnApplicationStateChanged;
				APEnvironment.OnlineMgr.ApplicationStateChanged -= OnApplicationStateChanged;

				APEnvironment.OptionStorage.OptionChanged -= OnOptionChanged;

				APEnvironment.ObjectMgr.ProjectClosing -= OnProjectClosing;

				// Only detach if OnProjectClosing has not already done so for this project.
				if (m_bStructureAttached)
				{
					APEnvironment.ObjectMgr.GetProjectStructure(m_nStructureProj).Changed -= OnProjectStructureChanged;
					m_bStructureAttached = false;
				}

				if (m_SequenceLookUp != null)
				{
					m_SequenceLookUp.Clear();
				}

				MSECellConstants.Dispose(disposing);

				m_bDisposed = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				UnlogEvents(disposing);
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion


		#region Properties
		/// <summary>
		/// Cell under the last right-click. Delete uses it when nothing is selected.
		/// </summary>
		public GfxCell RightClickedCell
		{
			get { return m_MSEGfxControl.RightClickedCell; }
		}

		public GfxCellCollection SelectedCells
		{
			get
			{
				return m_MSEGfxControl.SelectedCells;
			}
		}

		public IUndoManager UndoManager
		{
			get { return m_UndoMng; }
		}

		public bool MSEEdit
		{
			get { return m_bMSEEdit; }
			set { m_bMSEEdit = value; }
		}

		public MSEGfxControl MSEGfxControl
		{
			get { return m_MSEGfxControl; }
		}

		public IModuleInstanceEditor ModuleInstanceEditor
		{
			get { return m_MIE; }
		}

		/// <summary>
		/// The editor counts as online while CheckIfOnlineApplication has recorded a non-empty
		/// application GUID.
		/// </summary>
		public bool IsOnline
		{
			get
			{
				return m_OnlineState.OnlineApplication != Guid.Empty;
			}
		}

		public OnlineState OnlineState
		{
			get{ return m_OnlineState; }
		}
		#endregion



		#region Functions
		/// <summary>
		/// Rebuilds the layout first so the printer gets current steps. The position and length
		/// arguments are not used.
		/// </summary>
		public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
		{
			ReloadWithOldObject();
			return new MSEPrinter(m_SequenceLookUp.Values, this);
		}

		/// <summary>
		/// Returns null when the object has no meta object or no step has been built for its GUID.
		/// </summary>
		public ISequenceStep GetSequenceStep(IModuleInstanceObject mio)
		{
			ISequenceStep mS;

			if (mio.MetaObject != null && m_SequenceLookUp.TryGetValue(mio.InstanceGuid, out mS))
			{
				return mS;
			}
			else
			{
				return null;
			}
		}

		private void OnApplicationStateChanged(object sender, OnlineEventArgs e)
		{
			// The event's application is compared with the top-level application that owns this
			// instance. Events for other applications are ignored.
			CheckIfOnlineApplication(e.GuidObject, MSEH.GetParentTopLevelApplicationGuid(m_nProj, m_ModuleInstance));
		}

		private void OnOptionChanged(object sender, OptionEventArgs e)
		{
			// Only the user-options key triggers a rebuild, which also reloads the cell constants.
			if (e.OptionKey.Equals(MSEConstantOptions.UserOptions))
			{
				ReloadWithOldObject();
			}
		}

		private void OnProjectClosing(object sender, ProjectClosingEventArgs e)
		{
			// The structure handler is attached to the primary project at construction and
			// detached when that project closes or the editor is disposed.
			APEnvironment.ObjectMgr.GetProjectStructure(e.ProjectHandle).Changed -= OnProjectStructureChanged;
			// Clear the flag only when the closing project is the one subscribed, so UnlogEvents
			// does not detach again.
			if (e.ProjectHandle == m_nStructureProj)
				m_bStructureAttached = false;
		}

		private void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
		{
			bool bIsReloadNeeded = false;
			// Nothing is displayed yet, or the instance has lost its meta object, so there is
			// nothing to refresh.
			if (m_ModuleInstance == null || m_ModuleInstance.MetaObject == null)
				return;

			Guid MIGuid = m_ModuleInstance.InstanceGuid;

			foreach (IPSChange Change in e.Changes)
			{
				// Only changes to nodes from a module whose name contains "applicationcomposer"
				// are considered.
				if (Change.AffectedNode.ObjectType.Module.Name.Contains("applicationcomposer"))
				{
					// A change made outside this editor (m_bMSEEdit false) at or below this
					// instance clears the undo history. The recorded actions were made against the
					// structure before that change.
					if (! m_bMSEEdit)
					{
						for (IPSNode parentNode = Change.AffectedNode; parentNode != null; parentNode = parentNode.ParentNode)
						{
							if (parentNode.ObjectGuid.Equals(MIGuid))
							{
								m_UndoMng.Clear();
								break;
							}
						}
					}
					
					IObject affectedObject = Change.AffectedNode.GetObject(false);
					if (typeof(IModuleInstanceObject).IsAssignableFrom(affectedObject.GetType()))
					{
						IModule mM = (affectedObject as IModuleInstanceObject).MetaData;
						if (mM != null)
						{
							IModuleStepDecl mStDecl = (IModuleStepDecl)mM.GetExtensionDecl(ModuleStepDeclCreator.ID);
							if (mStDecl != null)
							{
								// For a root module step, a plain Change ends the whole handler at
								// once. Later changes are skipped and no reload happens, even if
								// an earlier change asked for one.
								if (mStDecl.IsRoot)
								{
									switch (Change.Action)
									{
										case PSChangeAction.Change: return;
										case PSChangeAction.Add:
										case PSChangeAction.Move:
										case PSChangeAction.Remove:
										{
											// If the displayed instance itself no longer exists,
											// this change is skipped. The `break` below only
											// leaves the switch.
											if (! APEnvironment.ObjectMgr.ExistsObject(m_nProj, MIGuid))
												continue;
											bIsReloadNeeded = true;
											break;
										}
									}
								}
								else
								{
									// A change to a non-root module step reloads only while the
									// displayed instance still exists.
									if (APEnvironment.ObjectMgr.ExistsObject(m_nProj, MIGuid))
										bIsReloadNeeded = true;
								}
							}
						}
					}
					else
					{
						// Any affected object that is not a module instance forces a reload.
						// Module instances without metadata or without a module-step declaration
						// do not.
						bIsReloadNeeded = true;
					}
				}
			}
			if (bIsReloadNeeded)
			{
				ReloadWithObject(m_ModuleInstance);
				this.Focus();
			}

		}

		/// <summary>
		/// Acts only when the application reported by the event owns this instance. It first resets
		/// the state to offline. It then sets it back online only if the application is logged in
		/// and running or stopped, so any other state leaves the editor offline and editable.
		/// </summary>
		public void CheckIfOnlineApplication(Guid appGuid, Guid mioAppGuid)
		{
			if (mioAppGuid != appGuid)
				return;

			m_OnlineState.OnlineApplication = Guid.Empty;
			m_OnlineState.InstancePath = string.Empty;

			IOnlineApplication15 mAppli = APEnvironment.OnlineMgr.GetApplication(appGuid) as IOnlineApplication15;
			if (mAppli != null && mAppli.IsLoggedIn)
			{
				if (mAppli.ApplicationState == ApplicationState.ApplicationRunning
					|| mAppli.ApplicationState == ApplicationState.ApplicationStopped)
				{
					// An open in-cell edit is cancelled before the view switches to online values.
					if (m_MSEGfxControl.IsEditing())
					{
						m_MSEGfxControl.ResetEditing();
					}
					m_OnlineState.OnlineApplication = mAppli.ApplicationGuid;
					m_OnlineState.InstancePath = APEnvironment.LanguageModelMgr.GetApplicationNameByGuid(mAppli.ApplicationGuid);


					// The redraw happens only when going online. Going offline only clears the
					// state.
					ReloadWithOldObject();
					m_MSEGfxControl.GfxControl.Refresh();
				}
			}
		}

		/// <summary>
		/// Entry point from the hosting editor. The object is taken with getObj(false), and the
		/// project is always the primary one.
		/// </summary>
		public void Reload(GetModuleInstanceObj getObj, GetToplevelInstances getToplevel)
		{
			m_ModuleInstance = getObj(false);
			m_nProj = Common.PrimaryProject().Handle;
			if (m_MIE == null)
				return;

			ReloadWithObject(m_ModuleInstance);

			Guid appGuid = MSEH.GetParentTopLevelApplicationGuid(m_nProj, m_ModuleInstance);
			// The same GUID is passed twice, so the owner check always passes and the online state
			// is evaluated for this instance's application.
			CheckIfOnlineApplication(appGuid, appGuid);
		}

		public void ReloadWithOldObject()
		{
			ReloadWithObject(m_ModuleInstance);
		}

		/// <summary>
		/// Order matters. Steps must all exist before they can be linked, and links must exist
		/// before positions are assigned, because layout follows Childs and Parents. The guard
		/// checks m_ModuleInstance, not mI.
		/// </summary>
		public void ReloadWithObject(IModuleInstance mI)
		{
			if (m_ModuleInstance == null)
				return;

			MSECellConstants.ReLoadCellConstants();

			m_SequenceLookUp.Clear();

			BuildSeqLookUp(mI);
			BuildSeqConnections(mI);

			// The start step is the one keyed by mI's own GUID. Without it nothing can be laid
			// out.
			if ( ! m_SequenceLookUp.TryGetValue(mI.InstanceGuid, out m_StartSeq))
			{
				throw new System.Exception("No Sequence Built!");
			}

			SetSeqTilePositionsCentered(m_StartSeq);
			AddTilesToControl();
		}

		/// <summary>
		/// Recursive depth-first walk. It follows only Mandatory or Default slot connections, so
		/// optional slots get no step of their own. A GUID already present is not added again, but
		/// its slots are still walked.
		/// </summary>
		private void BuildSeqLookUp(IModuleInstance mI)
		{
			if (mI == null)
				return;

			if (! m_SequenceLookUp.ContainsKey(mI.InstanceGuid))
			{
				ISequenceStep mS = new SequenceStep(mI, this);
				m_SequenceLookUp.Add(mI.InstanceGuid, mS);
			}
			

			for (int iSlotIndex = 0; iSlotIndex < mI.Slots.Count; iSlotIndex++)
			{
				for (int iModulIndex = 0; iModulIndex < mI.Slots[iSlotIndex].Modules.Count; iModulIndex++)
				{
					IModuleInstance mNewI = mI.Slots[iSlotIndex].Modules[iModulIndex].Target;
					if (mI.Slots[iSlotIndex].Modules[iModulIndex].Ownership == ESlotOwnership.Mandatory
						|| mI.Slots[iSlotIndex].Modules[iModulIndex].Ownership == ESlotOwnership.Default)
					{
						BuildSeqLookUp(mNewI);
					}
				}
			}
		}

		/// <summary>
		/// Second pass over the same Mandatory/Default connections as BuildSeqLookUp. Every
		/// instance visited here must already have a step, otherwise it throws.
		/// </summary>
		private void BuildSeqConnections(IModuleInstance mI)
		{
			if (mI == null)
				return;

			ISequenceStep mS;
			if (m_SequenceLookUp.TryGetValue(mI.InstanceGuid, out mS))
			{
				// The following steps become Childs of this step, and this step is added to each
				// of their Parents. Several parents share a child where sequences join after a
				// parallel or branch.
				IList<IModuleInstance> arModuleTypes = GetChildsAfterMI(mI);

				if (arModuleTypes != null)
				{
					foreach (IModuleInstance MI in arModuleTypes)
					{
						ISequenceStep mNewS;
						if (m_SequenceLookUp.TryGetValue(MI.InstanceGuid, out mNewS))
						{
							mS.Childs.Add(mNewS);
							mNewS.Parents.Add(mS);
						}
					}
				}

				for (int iSlotIndex = 0; iSlotIndex < mI.Slots.Count; iSlotIndex++)
				{
					// Each slot is checked for an Optional declaration. Such slots are listed as
					// References on the step instead of becoming steps.
					SetPossibleReference(mS, mI.Slots[iSlotIndex]);

					for (int iModulIndex = 0; iModulIndex < mI.Slots[iSlotIndex].Modules.Count; iModulIndex++)
					{
						IModuleInstance mNewI = mI.Slots[iSlotIndex].Modules[iModulIndex].Target;
						if (mI.Slots[iSlotIndex].Modules[iModulIndex].Ownership == ESlotOwnership.Mandatory
							|| mI.Slots[iSlotIndex].Modules[iModulIndex].Ownership == ESlotOwnership.Default)
						{
							BuildSeqConnections(mNewI);
						}
					}
				}
			}
			else
			{
				throw new System.Exception("Sequence LookUp Not Complete");
			}
		}

		private void SetPossibleReference(ISequenceStep mS, ISlotInstance mNewSI)
		{
			if (mNewSI == null)
				return;

			IModuleSlotObject mMSO = OH.Resolve<IModuleSlotObject>(Common.PrimaryProject().Handle, (mNewSI as ISlotInstance2).InstanceGuid);
			if (mMSO.Declaration == null)
				return;

			if (mMSO.Declaration.Ownership == ESlotOwnership.Optional)
			{
				mS.References.Add(mMSO);
			}
		}

		/// <summary>
		/// Finds the instances that come after mI in execution order. Parallel and branch instances
		/// return every Mandatory/Default slot target. Otherwise it returns the first such target
		/// with a non-null Target. Failing that, it walks up the parents and returns the next
		/// Mandatory/Default connection after mI in the first non-parallel, non-branch parent that
		/// has one. It returns null when nothing follows.
		/// </summary>
		private IList<IModuleInstance> GetChildsAfterMI(IModuleInstance mI)
		{
			if (mI == null)
				return null;

			IList<IModuleInstance> arRet = new List<IModuleInstance>();
			
			if (MSEH.IsParallel(mI) || MSEH.IsBranch(mI))
			{
				foreach (ISlotInstance mSI in mI.Slots)
				{
					foreach (IModuleConnection mMC in mSI.Modules)
					{
						if (mMC.Ownership == ESlotOwnership.Mandatory
							|| mMC.Ownership == ESlotOwnership.Default)
						{
							arRet.Add(mMC.Target);
						}
					}
				}
				// A parallel or branch with no such targets falls through to the ordinary rules
				// below.
				if (arRet.Count > 0)
				{
					return arRet;
				}
			}

			foreach (ISlotInstance mISlotT in mI.Slots)
			{
				foreach (IModuleConnection mMCt in mISlotT.Modules)
				{
					if (mMCt.Target != null)
					{
						if (mMCt.Ownership == ESlotOwnership.Mandatory
							|| mMCt.Ownership == ESlotOwnership.Default)
						{
							arRet.Add(mMCt.Target);
							return arRet;
						}
					}
				}
			}

			while (mI.Parent != null)
			{
				if (!MSEH.IsParallel(mI.Parent)
					&& !MSEH.IsBranch(mI.Parent))
				{
					bool bNextMod = false;
					foreach (ISlotInstance mSI in mI.Parent.Slots)
					{
						foreach (IModuleConnection mMC in mSI.Modules)
						{
							// bNextMod is set once mI is found among the parent's connections. The
							// first qualifying connection after it is the successor, even across
							// slot boundaries.
							if (bNextMod)
							{
								if (mMC.Ownership == ESlotOwnership.Mandatory
									|| mMC.Ownership == ESlotOwnership.Default)
								{
									arRet.Add(mMC.Target);
									return arRet;
								}
							}
							if (mMC.Target.Equals(mI))
							{
								bNextMod = true;
							}
						}
					}
				}
				// Nothing followed inside this parent, so the search continues one level up with
				// the parent as the current instance.
				mI = mI.Parent;
			}
			return null;
		}

		private void SetSeqTilePositionsCentered(ISequenceStep mS)
		{
			// One entry per grid row below the start step. Both arrays are filled by
			// SetSeqTilePositions and then used for centring.
			int[] iRowWidths = new int[mS.SequenceHeightAfter()];
			bool[] bRootRowFlags = new bool[iRowWidths.Length];

			SetSeqTilePositions(mS, mS, ref iRowWidths, ref bRootRowFlags, 0, 0);
			CenterSeqTilePositions(iRowWidths, bRootRowFlags, mS);

		}

		/// <summary>
		/// Recursive placement. The step gets (iX, iY), and its row width is raised to iX+1. The
		/// row is flagged as a root row when the step's parent instance is the root's instance, and
		/// the last step placed in a row decides the flag. Children go on the next row, left to
		/// right. After each child, iX advances by that child's SequenceWidthAfter + 1. For
		/// example, with a first child of width 1, the second child starts at iX + 2.
		/// </summary>
		private void SetSeqTilePositions(ISequenceStep mS, ISequenceStep mSRoot, ref int[] RowWidths, ref bool[] RootRows, int iX, int iY)
		{
			mS.X = iX;
			mS.Y = iY;

			if (iX + 1 > RowWidths[iY])
				RowWidths[iY] = iX+1;
			if (mS.Instance.Parent == mSRoot.Instance)
				RootRows[iY] = true;
			else
				RootRows[iY] = false;

			iY++;

			foreach (ISequenceStep mChild in mS.Childs)
			{
				// A child already placed on a deeper row (reached earlier through another parent)
				// keeps that deeper row.
				if (mChild.Y > iY)
				{
					iY = mChild.Y;
				}

				// For a child with several parents, X is half the largest parent X, taking the
				// current X as the minimum. For example, parents at X 0 and 4 with current X 0
				// give X = 2.
				if (mChild.Parents.Count > 1)
				{
					int iMinX = iX;
					foreach (ISequenceStep mPar in mChild.Parents)
					{
						if (iMinX < mPar.X && mPar.Instance != null)
							iMinX = mPar.X;
					}
					iX = iMinX / 2;
				}
				
				SetSeqTilePositions(mChild, mSRoot, ref RowWidths, ref RootRows, iX, iY);

				int iChildWidth = mChild.SequenceWidthAfter(mChild.Instance.Parent) + 1;
				iX += iChildWidth;
			}

		}

		/// <summary>
		/// Goes over the rows after the first. A non-root row is widened to the width of the row
		/// above when it is narrower. If the two rows above are also non-root and equally wide, the
		/// row takes the width of the row above. For example, non-root widths [1,3,2] become
		/// [1,3,3], and MaxWidth ends as the largest row width seen from row 1 on.
		/// </summary>
		private void MaximizeRowWidths(int[] RowWidths, bool[] RootRows, ref int MaxWidth, ISequenceStep mSRoot)
		{
			for (int i = 1; i < RowWidths.Length; i++)
			{
				if (! RootRows[i] && !RootRows[i - 1] && i > 2 && RowWidths[i - 1] == RowWidths[i - 2])
				{
					RowWidths[i] = RowWidths[i - 1];
				}
				else if (! RootRows[i] && RowWidths[i] < RowWidths[i - 1])
				{
					RowWidths[i] = RowWidths[i - 1];
				}
				
				if (MaxWidth < RowWidths[i])
					MaxWidth = RowWidths[i];
			}
		}

		/// <summary>
		/// Shifts each step left by half its row width and then right by half the maximum width, so
		/// every row is centred on one axis. For example, with row width 3 and maximum 7, X 0
		/// becomes 0 - 1 + 3 = 2.
		/// </summary>
		private void CenterSeqTilePositions(int[] RowWidths, bool[] RootRows, ISequenceStep mSRoot)
		{
			int iMaxWidth = 0;
			MaximizeRowWidths(RowWidths, RootRows, ref iMaxWidth, mSRoot);
			
			foreach (ISequenceStep mS in m_SequenceLookUp.Values)
			{
				mS.X = mS.X - RowWidths[mS.Y] / 2;
			}
			foreach (ISequenceStep mS in m_SequenceLookUp.Values)
			{
				mS.X = mS.X + iMaxWidth / 2;
			}
		}

		private void AddTilesToControl()
		{
			m_MSEGfxControl.FillControlWithSequence(m_SequenceLookUp.Values);
		}
		
		/// <summary>
		/// The name is validated with CheckName, but the unique name from GetUniqueMIName under the
		/// parent is what gets applied. Nothing happens when the name is unchanged.
		/// </summary>
		public void SetModuleInstanceName(IMSETextCell cell, string Name)
		{
			string UniqueName = OH.GetUniqueMIName(m_nProj, cell.ModuleInstanceObject.Parent.InstanceGuid, Name);
			if (cell.ModuleInstanceObject.CheckName(Name))
			{
				if (cell.ModuleInstanceObject.InstanceName != Name)
				{
					string oldName = cell.ModuleInstanceObject.InstanceName;
					Guid MIOGuid = cell.ModuleInstanceObject.InstanceGuid;
					GenericAction ga = new GenericAction(this,
						delegate ()
						{
							APEnvironment.ObjectMgr.RenameObject(m_nProj, MIOGuid, UniqueName);
						},
						delegate ()
						{
							APEnvironment.ObjectMgr.RenameObject(m_nProj, MIOGuid, oldName);
						}, 
						"Rename Object", "Undo Rename Object");

					// Each action is run once through Redo and then recorded, so the undo manager
					// holds an action that is already done. The same pattern is used in the
					// setters below.
					ga.Redo();
					m_UndoMng.AddAction(ga);
				}
			}
		}

		public void SetModuleInstanceData(IMSEParamCell cell, string Value)
		{
			// The current value is captured before the change so the undo delegate can restore it.
			string oldValue = cell.GetCurrentParamValue();
			IModuleParamDecl pdecl = cell.Parameter;

			IModule mMParam = cell.ModuleInstanceObject.MetaData;
			// The literal is checked against the parameter type in the context of the module's
			// function block declaration. An invalid value shows an error and records nothing. The
			// check is skipped when the instance has no metadata.
			if ((mMParam != null) && !CompileHelpers.GetCompileInfo().IsValidLiteral(mMParam.FBDeclaration, Value, pdecl.Type))
			{
				APEnvironment.Engine.MessageService.Error(string.Format(MSEStrings.SubEd_Param_Err_InvVal_2, new object[]{Value, pdecl.Type}));
				return;
			}

			GenericObjAction<IModuleInstanceObject> goa;
			goa = new GenericObjAction<IModuleInstanceObject>(this,
					m_nProj, 
					cell.ModuleInstanceObject.InstanceGuid,
					delegate (IModuleInstanceObject mIOW)
					{
						MSEH.SetCurrentParamValue(mIOW, pdecl, Value);
					},
					delegate (IModuleInstanceObject mIOW)
					{
						MSEH.SetCurrentParamValue(mIOW, pdecl, oldValue);
					},
					"Change Parameter", "Undo Change Parameter");

			goa.Redo();
			m_UndoMng.AddAction(goa);
		}

		public void SetModuleInstanceData(IMSECommentCell cell, string Value)
		{
			// Comments are stored per grid position, using the X/Y of the step that owns the cell.
			string oldValue = cell.GetComment();
			GenericObjAction<IModuleInstanceObject> goa;
			goa = new GenericObjAction<IModuleInstanceObject>(this,
					m_nProj, 
					cell.ModuleInstanceObject.InstanceGuid,
					delegate (IModuleInstanceObject mIOW)
					{
						MSEH.SetCurrentComment(mIOW, cell.ParentCell.Sequence.X, cell.ParentCell.Sequence.Y, Value);
					},
					delegate (IModuleInstanceObject mIOW)
					{
						MSEH.SetCurrentComment(mIOW, cell.ParentCell.Sequence.X, cell.ParentCell.Sequence.Y, oldValue);
					},
					"Change Comment", "Undo Change Comment");

			goa.Redo();
			m_UndoMng.AddAction(goa);
		}

		public void SetModuleInstanceData(IMSEIOCell cell, IIoConnection newCon)
		{
			IModuleIoDecl decl = cell.IoDecl;
			IModuleInstanceObject mioR = cell.ModuleInstanceObject;
			// The current mapping is captured before the change so undo can restore it.
			IIoConnection oldCon = MSEH.GetCurrentIoMappingConnection(mioR, decl);
			GenericObjAction<IModuleInstanceObject> goa;
			goa = new GenericObjAction<IModuleInstanceObject>(this,
					m_nProj, 
					mioR.InstanceGuid,
					delegate (IModuleInstanceObject mioW)
					{
						GH.ChangeIOMapping(newCon, decl, mioW, m_nProj);
					},
					delegate (IModuleInstanceObject mioW)
					{
						GH.ChangeIOMapping(oldCon, decl, mioW, m_nProj);
					},
					"Change IO-Connection", "Undo Change IO-Connection");

			goa.Redo();
			m_UndoMng.AddAction(goa);
		}

		/// <summary>
		/// Returns false only for an empty list. Non-step cells are ignored, and all removals form
		/// one compound undo step.
		/// </summary>
		public bool RemoveCells(IList<GfxCell> cells)
		{
			if (cells.Count == 0)
			{
				return false;
			}

			// GUIDs are collected before anything is removed, so the cells can be read while the
			// sequence is still intact.
			IList<Guid> mioGuidList = new List<Guid>();
			
			foreach (GfxCell gC in cells)
			{	
				IMSECell mC = gC as IMSECell;
				if (mC != null)
				{
					mioGuidList.Add(mC.Sequence.Instance.InstanceGuid);
				}
			}

			using (CompoundUndoAction cua = new CompoundUndoAction(m_UndoMng))
			{
				foreach (Guid g in mioGuidList)
				{
					// GUIDs that no longer exist when their turn comes are skipped.
					if (OH.Exists(m_nProj, g))
					{
						IUndoableAction removeAction = RemoveModuleAction.GenAction(g, this, false);
						removeAction.Redo();
						m_UndoMng.AddAction(removeAction);
					}
				}
			}

			return true;
		}

		private bool RemoveCells(GfxCellCollection cells)
		{
			return RemoveCells(MSEH.GetGfxCellList(cells));
		}


		/// <summary>
		/// Only IMSECell cells are copied. Nodes whose ancestor is also selected are dropped, so a
		/// subtree is copied once. The count of remaining top-level nodes is stored for paste.
		/// </summary>
		public bool CopySelectionToPasteStream(IList<GfxCell> SelCells)
		{
			IStructuredView sv = MSESVH.GetStructuredView();
			
			IList<ISVNode> nodelist = new List<ISVNode>();

			foreach (IMSECell i in Fun.Filter<GfxCell>(gfxCell => gfxCell is IMSECell, SelCells))
			{
				nodelist.Add(MSESVH.GetNodeFromGuid(i.Sequence.Instance.InstanceGuid, sv.Children));
			}
			nodelist = RemoveRelated(nodelist);
			ISVNode[] nodes = new ISVNode[nodelist.Count];
			nodelist.CopyTo(nodes, 0);
			
			s_iPasteRootNodes = nodelist.Count;
			s_PasteStream = MSESVH.GetStreamForNodes(nodes, sv);

			return true;
		}

		private bool CopySelectionToPasteStream(GfxCellCollection SelCells)
		{
			return CopySelectionToPasteStream(MSEH.GetGfxCellList(SelCells));
		}

		/// <summary>
		/// Chooses where a paste lands for the selected step. A parallel returns its node's first
		/// child, and a branch returns null, which rejects the paste. A root, or a step whose
		/// parent is parallel or branch, returns the first child of its first child, or that first
		/// child when it has no children. Any other step returns its next sibling, or its parent
		/// when it is the last child.
		/// </summary>
		public ISVNode GetTargetNodeFromSelection(IStructuredView sv, IMSECell msecell)
		{
			if (msecell == null || ! OH.Exists(m_nProj, msecell.Sequence.Instance.InstanceGuid))
				return null;

			ISVNode tgtNode = null;
			if (MSEH.IsParallel(msecell.Sequence.Instance))
			{
				return MSESVH.GetChildByIndex(MSESVH.GetNodeFromGuid(msecell.Sequence.Instance.InstanceGuid, sv.Children), 0);				
			}
			else if (MSEH.IsBranch(msecell.Sequence.Instance))
			{
				return null;
			}
			else if (MSEH.IsRoot(msecell.Sequence.Instance))
			{
				ISVNode mChildStep = MSESVH.GetChildByIndex(MSESVH.GetNodeFromGuid(msecell.Sequence.Instance.InstanceGuid, sv.Children), 0);
				if (mChildStep.ChildCount > 0)
				{
					return MSESVH.GetChildByIndex(mChildStep, 0);
				}
				else
				{
					return mChildStep;
				}
			}
			else if (MSEH.IsParallel(msecell.Sequence.Instance.Parent) || MSEH.IsBranch(msecell.Sequence.Instance.Parent))
			{
				ISVNode mChildStep = MSESVH.GetChildByIndex(MSESVH.GetNodeFromGuid(msecell.Sequence.Instance.InstanceGuid, sv.Children), 0);
				if (mChildStep.ChildCount > 0)
				{
					return MSESVH.GetChildByIndex(mChildStep, 0);
				}
				else
				{
					return mChildStep;
				}
			}
			else
			{
				tgtNode = MSESVH.GetNodeFromGuid(msecell.Sequence.Instance.InstanceGuid, sv.Children);
				if (tgtNode == null)
					return null;
				if (tgtNode.Index < tgtNode.Parent.ChildCount - 1)
				{
					return MSESVH.GetChildByIndex(tgtNode.Parent, tgtNode.Index + 1);
				}
				else
				{
					return tgtNode.Parent;
				}
			}
		}

		/// <summary>
		/// Pastes the shared stream at the target and then works out where the nodes landed, so the
		/// pasted nodes can be registered for undo. Returns false when the target is null or
		/// neither the target nor its parent gained children.
		/// </summary>
		public bool PasteStreamToNode(ISVNode ndtarget, IStructuredView sv)
		{
			if (ndtarget == null)
				return false;

			int iChildCountBefore = ndtarget.ChildCount;
			int iParentChildCountBefore = ndtarget.Parent.ChildCount;

			using (new MSEEditWrapper(this))
			{
				MSESVH.PasteFromStream(ndtarget, s_PasteStream, sv);
				// Rewind so the same clipboard contents can be pasted again.
				s_PasteStream.Seek(0, SeekOrigin.Begin);
			}


			// The target gained no children, so the nodes went into the parent. The pasted nodes
			// are taken as the s_iPasteRootNodes entries just before the target's index, with the
			// index clamped to 0.
			if (iChildCountBefore == ndtarget.ChildCount)
			{
				if (iParentChildCountBefore == ndtarget.Parent.ChildCount)
				{
					return false;
				}

				using (new CompoundUndoAction(m_UndoMng))
				{
					ISVNode pNode = ndtarget.Parent;
					for (int i = 1; i <= s_iPasteRootNodes; i++)
					{
						int index = ndtarget.Index - i >= 0 ? ndtarget.Index - i : 0;
						IUndoableAction remAction = RemoveModuleAction.GenAction(MSESVH.GetChildByIndex(pNode, index).ObjectGuid, this, true);
						// These actions are only recorded, not run, since the paste itself has
						// already happened. They are grouped as one compound undo step.
						m_UndoMng.AddAction(remAction);
					}
				}
			}
			else
			{
				using (new CompoundUndoAction(m_UndoMng))
				{
					ISVNode cNode = ndtarget;
					for (int i = 1; i <= s_iPasteRootNodes; i++)
					{
						// The nodes were appended under the target, so they are its last
						// s_iPasteRootNodes children.
						IUndoableAction remAction = RemoveModuleAction.GenAction(MSESVH.GetChildByIndex(cNode, ndtarget.ChildCount - i).ObjectGuid, this, true);
						m_UndoMng.AddAction(remAction);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Keeps only nodes that have no ancestor in the list. For example, for [A, A's child B, C]
		/// it returns [A, C]. The input list is not modified.
		/// </summary>
		static private IList<ISVNode> RemoveRelated(IList<ISVNode> nodelist)
		{
			IList<ISVNode> removalList = new List<ISVNode>(nodelist);

			for (int i = 0; i < nodelist.Count; i++)
			{
				for (ISVNode tempParent = nodelist[i].Parent; tempParent != null; tempParent = tempParent.Parent)
				{
					if (nodelist.Contains(tempParent))
					{
						removalList.Remove(nodelist[i]);
						break;
					}					
				}
			}
			return removalList;
		}

		#endregion



		#region IModuleStepEditor Member
		public Control Control
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Every command is disabled while online. Undo and redo also need an available step, with
		/// no undo, redo or compound action in progress. Paste needs a non-empty shared stream.
		/// Delete, copy and cut are always reported as available otherwise.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return
				((
					(commandGuid == StdCommandsH.GUID_EDIT_REDO && m_UndoMng.CanRedo 
						&& ! m_UndoMng.InRedo && ! m_UndoMng.InUndo && ! m_UndoMng.InCompoundAction) ||
					(commandGuid == StdCommandsH.GUID_EDIT_UNDO && m_UndoMng.CanUndo 
						&& ! m_UndoMng.InRedo && ! m_UndoMng.InUndo && !m_UndoMng.InCompoundAction) ||
 					commandGuid == StdCommandsH.GUID_EDIT_DELETE ||
					commandGuid == StdCommandsH.GUID_EDIT_COPY ||
					commandGuid == StdCommandsH.GUID_EDIT_CUT || 
					(commandGuid == StdCommandsH.GUID_EDIT_PASTE && s_PasteStream?.Length > 0)))
				&& !IsOnline;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == StdCommandsH.GUID_EDIT_REDO)
			{
				if (m_UndoMng.CanRedo)
				{
					// A failing undo or redo discards the whole history, so the failed action
					// cannot be replayed. The error is rethrown as a warning with the same
					// message.
					try
					{
						m_UndoMng.Redo();
					}
					catch (Exception exc)
					{
						m_UndoMng.Clear();
						throw new WarningException(exc.Message);
					}
				}
			}
			else if (commandGuid == StdCommandsH.GUID_EDIT_UNDO)
			{
				if (m_UndoMng.CanUndo)
				{
					try
					{
						m_UndoMng.Undo();
					}
					catch (Exception exc)
					{
						m_UndoMng.Clear();
						throw new WarningException(exc.Message);
					}
				}
			}
			else if (commandGuid == StdCommandsH.GUID_EDIT_DELETE)
			{
				// With no selection, delete acts on a right-clicked reference or jump-reference
				// cell and removes the referenced object through an undoable action.
				if (this.SelectedCells.Count == 0)
				{
					if (this.RightClickedCell is IMSERefCell 
						|| this.RightClickedCell is IMSEJumpRefCell)
					{
						IUndoableAction removeAction = null;
						IModuleReferenceObject mRef = this.RightClickedCell is IMSERefCell ? (this.RightClickedCell as IMSERefCell).Reference : (this.RightClickedCell as IMSEJumpRefCell).ModuleReferenceObject;
						if (mRef != null)
						{
							removeAction = RemoveModuleAction.GenAction(mRef.MetaObject.ObjectGuid, this, false);
							removeAction.Redo();
							this.UndoManager.AddAction(removeAction);
						}
						return;
					}
				}
				else
				{
					if (MSEH.ContainsRoot(this.SelectedCells))
					{	//prohibit deletion of Root
						return;
					}
					RemoveCells(this.SelectedCells);
					return;
				}
			}
			else if (commandGuid == StdCommandsH.GUID_EDIT_COPY)
			{
				// Copy and cut refuse a selection that includes the root step.
				if (MSEH.ContainsRoot(this.SelectedCells))
				{
					return;
				}
				this.CopySelectionToPasteStream(this.SelectedCells);
			}
			else if (commandGuid == StdCommandsH.GUID_EDIT_CUT)
			{
				if (MSEH.ContainsRoot(this.SelectedCells))
				{
					return;
				}
				this.CopySelectionToPasteStream(this.SelectedCells);
				RemoveCells(this.SelectedCells);
			}
			else if (commandGuid == StdCommandsH.GUID_EDIT_PASTE)
			{
				// Paste needs exactly one selected cell to choose the target node.
				if (this.SelectedCells.Count != 1)
				{
					return;
				}

				IStructuredView sv = MSESVH.GetStructuredView();
				
				IMSECell targetCell = this.SelectedCells[0] as IMSECell;

				this.PasteStreamToNode(GetTargetNodeFromSelection(sv, targetCell), sv);
								
			}
		}

		#endregion

		#region IHierarchyModuleEditor Member

		/// <summary>
		/// Decodes the position written by GetSelection: bits 12-23 give X, and bits 0-11 give Y.
		/// For example, 12293 decodes to X 3 and Y 5. nLength is not used.
		/// </summary>
		public void Select(uint uiPosition, int nLength)
		{
			int x = (((int)uiPosition) & 0x00FFF000) >> 12;
			int y = ((int)uiPosition) & 0x00000FFF;


			foreach (ISequenceStep s in m_SequenceLookUp.Values)
			{
				if (s.X == x && s.Y == y)
				{
					m_MSEGfxControl.GfxControl.DeselectAll();
					m_MSEGfxControl.GfxControl.SelectCell(s.Cell as GfxCell, true);
					s.Cell.CenterViewToCell();
				}
			}
		}

		public void GetSelection(out uint uiPosition, out int nLength)
		{
			if (this.SelectedCells.Count > 0)
			{
				IMSECell mC = Fun.First<GfxCell>(this.SelectedCells) as IMSECell;

				if (mC != null)
				{
					// Packs the first selected step's X and Y into 12 bits each. For example, X 3
					// and Y 5 give (3 << 12) + 5 = 12293. nLength is the number of selected cells.
					uiPosition = (uint)(((mC.Sequence.X & 4095) << 12) + (mC.Sequence.Y & 4095));
					nLength = SelectedCells.Count;
					return;
				}
			}

			// No step selected gives position 0 and length 0.
			uiPosition = 0;
			nLength = 0;

		}

		#endregion

		#region Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModuleStepEditor));
            this.m_MSEGfxControl = new PELTELOR.ElreVia.ComposerSequenceEditor.MSEGfxControl();
            this.SuspendLayout();
            // 
            // m_MSEGfxControl
            // 
            resources.ApplyResources(this.m_MSEGfxControl, "m_MSEGfxControl");
            this.m_MSEGfxControl.Name = "m_MSEGfxControl";
            // 
            // ModuleStepEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_MSEGfxControl);
            this.Name = "ModuleStepEditor";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

		}
		#endregion
		
	}
}
