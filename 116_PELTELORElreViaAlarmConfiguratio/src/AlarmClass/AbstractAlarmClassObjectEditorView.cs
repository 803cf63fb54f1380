/*
 * Implements a WinForms editor control for an alarm class: its priority, archiving flag,
 * acknowledgement method, a table of notification actions with one detail view per action kind,
 * and a display options table. The constructor creates one controller that receives every user
 * edit. The controller pushes values back through the IAlarmClassObjectEditorModelListener
 * methods. While the view writes to its own controls, `_bFromController` is set so the change
 * handlers do not send the value back to the controller. Select and SetFocus turn encoded editor
 * positions into keyboard focus on a control, text range or table cell. Splitter positions are
 * loaded from and saved to LocalOptions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.DetailViews;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
	/// <summary>
	/// Implements the user interface for a AlarmClass.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_obj_alarm_class.htm")]
	[AssociatedOnlineHelpTopic("ElreVia.chm::/alarm_classes_editor.htm")]
	public abstract class AbstractAlarmClassObjectEditorView : AlarmObjectEditorView, IEditorView, IAlarmClassObjectEditorModelListener
	{
		#region con-/destructors
		/// <summary>
		/// ctor
		/// </summary>
		public AbstractAlarmClassObjectEditorView()
		{
			// One controller object fills three roles: the base class listener, the alarm-class
			// listener and the IEditor. Equals and GetHashCode later rely on this shared listener.
			AlarmClassObjectEditorController alarmClassObjectEditorController = new AlarmClassObjectEditorController(this);
			AlarmObjectEditorViewListener = alarmClassObjectEditorController;
			_alarmClassObjectEditorViewListener = alarmClassObjectEditorController;
			_alarmClassObjectEditor = alarmClassObjectEditorController;

			// Must run before the detail views, tables and combo box below are used, because
			// InitializeComponent is what creates them.
			InitializeComponent();

			// Initially only table "_tblNotificationActions" is shown.
			_messageDetailView.Visible  = false;
			_variableDetailView.Visible = false;
			_executeDetailView.Visible  = false;
			_callDetailView.Visible     = false;

			//The AlarmClassObjectEditorController is registered as listener at each existing notifable detail view.
			_variableDetailView.AlarmClassObjectEditorViewListener = alarmClassObjectEditorController;
			_messageDetailView.AlarmClassObjectEditorViewListener  = alarmClassObjectEditorController;
			_executeDetailView.AlarmClassObjectEditorViewListener  = alarmClassObjectEditorController;				
			_callDetailView.AlarmClassObjectEditorViewListener     = alarmClassObjectEditorController;	

			//Add eventhandling for the input assistant button of the function block instance textbox.
			_callDetailView.TextBoxFBInstance.LaunchInputAssistantButton.Click += _callNofiableFbInstanceLaunchInputAssistantButton_Click;

			//Tooltip for Acknowledge method.
			_toolTip1 = new ImageTooltip();
			// The tooltip's text is fixed here. Its picture is swapped per acknowledgement method
			// by SetAcknowledgeMethodTooltip.
			_toolTip1.SetToolTip(_cmbAcknownledgement, Strings.AcknowledgeMethod_Tooltip);
			_toolTip1.ToolTipText = Strings.AcknowledgeMethod_Tooltip;

			// The tables are given explicit background colours, so they must be recoloured
			// whenever the whole control is enabled or disabled.
			EnabledChanged += AlarmClassObjectEditorView_EnabledChanged;

			//Mouseright-Menu for tables.
			ActivateTreeTableViewContextMenu(_tblNotificationActions);

			// Setting SplitterDistance raises SplitterMoved. The flag stops those handlers from
			// writing the restored values straight back to LocalOptions.
			_bFromController = true;
			try
			{
				// The stored position falls back to 300 when none was saved. SplitContainer throws
				// InvalidOperationException if a value does not fit the current size, and the
				// catch then resets both splitters to their constants.
				int iSplitterDistance = LocalOptions.Instance.GetAlarmClassLowerSplitterPosition(LOWER_SPLITTE_POSITION);
				_lowerSplitContainer.SplitterDistance = iSplitterDistance;

				iSplitterDistance = LocalOptions.Instance.GetAlarmClassUpperSplitterPosition(UPPER_SPLITTE_POSITION);
				_upperSplitContainer.SplitterDistance = iSplitterDistance;

			}
			catch (System.InvalidOperationException)
			{
				//System.Windows.Forms.SplitContainer - "SplitterDistance must be between Panel1.MinSize and Width  - Panel2.MinSize." 
				_lowerSplitContainer.SplitterDistance = LOWER_SPLITTE_POSITION;
				_upperSplitContainer.SplitterDistance = UPPER_SPLITTE_POSITION;
			}
			finally
			{
				_bFromController = false;
			}

		}

		/// <summary>
		/// Tables are set to white when the control is enabled and to the shared disabled colour
		/// when it is not; the additional-parameter table of the call view is included.
		/// </summary>
		void AlarmClassObjectEditorView_EnabledChanged(object sender, EventArgs e)
		{
			if (Enabled)
			{
				_tblNotificationActions.BackColor             = System.Drawing.Color.White;
				_tblDisplayOptions.BackColor                  = System.Drawing.Color.White;
				_callDetailView.TableAdditionalParameter.BackColor = System.Drawing.Color.White;
			}
			else
			{
				_tblNotificationActions.BackColor             = AlarmObjectEditorView.DISABLED_TABLE_BACKGROUND_COLOR;
				_tblDisplayOptions.BackColor                  = AlarmObjectEditorView.DISABLED_TABLE_BACKGROUND_COLOR;
				_callDetailView.TableAdditionalParameter.BackColor = AlarmObjectEditorView.DISABLED_TABLE_BACKGROUND_COLOR;
			}
		}

		#endregion

		#region callback from model for select a element e.g. for search functionality

		/// <param name="nPosition">determine the position e.g. editor position</param>
		/// <param name="nLength">length ofte select count</param>		
		/// <param name="lPositionId">the lowest byte holds the inner editor position, e.g. the l-value or r-value position</param>
		/// <param name="sPositionOffset">offset</param>		
		protected override void Select(long nPosition, int nLength, long lPositionId, short sPositionOffset)
		{
			// DetermineEditorPosition decodes nPosition into a sub-element, a row index and a
			// column. An index below zero means the position is not a table cell, so lPositionId
			// is used directly as a control position.
			EmbeddedSubelement eEmbeddedSubelement = 0;
			int nIndex = -1;
			byte byColumn = byte.MaxValue;
			APEnvironment.EditorPositionCalculator.DetermineEditorPosition((EditorPosition)nPosition, ref eEmbeddedSubelement, ref nIndex, ref byColumn);
			if (0 <= nIndex)
			{
				int[] selected = null;
				selected = new int[1];
				switch (eEmbeddedSubelement)
				{
					case EmbeddedSubelement.NotificationActionsTable:
						// The first call focuses the cell in the notification table. The row is
						// then reported to the controller as the selection, and only after that
						// are the offset and length applied.
						SetFocus((EditorPosition)nPosition);

						selected[0] = nIndex;
						_alarmClassObjectEditorViewListener.SelectedNotificationActionsChanged(selected);

						SetFocus((EditorPosition)nPosition, sPositionOffset, nLength);

						// Only the low byte of lPositionId names the inner field. For example,
						// lPositionId 0x0112 gives inner position 0x12; NONE means there is no
						// inner field to focus.
						EditorPosition innerPosition = (EditorPosition)(lPositionId & 255L);

						if (innerPosition != EditorPosition.NONE)
						{
							SetFocus((EditorPosition)innerPosition, sPositionOffset, nLength);
						}
						break;
					case EmbeddedSubelement.CallAdditionalParameterTable:
						// The row comes from the low byte of nPosition, so 0x0205 gives row 5.
						// Column 0 of that row in the notification table is focused first, then
						// the selection is reported, and then the focus moves to the parameter
						// cell.
						int nRow = (int)(nPosition & 255L);
						FocusCell(_tblNotificationActions, (int)nRow, (int)0, 0, 0, true);

						selected[0] = nRow;
						_alarmClassObjectEditorViewListener.SelectedNotificationActionsChanged(selected);

						SetFocus((EditorPosition)nPosition, sPositionOffset, nLength);
						break;
					default:
						SetFocus((EditorPosition)lPositionId, sPositionOffset, nLength);
						break;
				}
			}
			else
			{
				SetFocus((EditorPosition)lPositionId, sPositionOffset, nLength);
			}
		}

		#endregion

		#region IEditorView

		/// <summary>
		/// Returns the editor of this view
		/// </summary>
		public IEditor Editor
		{
			get { return _alarmClassObjectEditor; }
		}

		#region IAlarmObjectEditorView members

		/// <summary>
		/// Standard commands are only passed on while the notification actions table has focus; the
		/// Enter and Leave handlers keep that flag.
		/// </summary>
		public bool  CanExecuteStandardCommand(Guid commandGuid)
		{
			return _bTableNotificationActionsHasFocus && _alarmClassObjectEditorViewListener.CanExecuteStandardCommand(commandGuid);
		}

		/// <summary>
		/// Returns the Large icon for this view
		/// </summary>
		public Icon LargeIcon
		{
			// No separate large icon exists; the small icon is returned instead.
			get { return this.SmallIcon; }
		}

		/// <summary>
		/// Returns the Description for this view
		/// </summary>
		public string Description
		{
			get { return _alarmClassObjectEditorViewListener.Description; }
		}

		/// <summary>
		/// Returns the caption for this view
		/// </summary>
		public string Caption
		{
			get { return _alarmClassObjectEditorViewListener.Caption; }
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			if (_bTableNotificationActionsHasFocus)
			{
				_alarmClassObjectEditorViewListener.ExecuteStandardCommand(commandGuid);
			}
		}

		#endregion

		#endregion
				
		#region Resources
		/// <summary>
		/// Returns the small icon for this view
		/// </summary>
		public Icon SmallIcon
		{
			// The icon is looked up by the runtime type of the view and the name given by the
			// concrete subclass.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), this.SmallIconName); }
		}

		/// <summary>
		/// Returns the name of the small icon
		/// </summary>
		protected abstract string SmallIconName { get; }
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		/// <summary>
		/// Two views are equal when their controllers are equal. GetHashCode hashes the same
		/// controller, so the two stay consistent.
		/// </summary>
		public override bool Equals(object obj)
		{
			bool bEquals = false;
			AbstractAlarmClassObjectEditorView alarmClassObjectEditorView = obj as AbstractAlarmClassObjectEditorView;
			if (alarmClassObjectEditorView != null)
			{
				bEquals = _alarmClassObjectEditorViewListener.Equals(alarmClassObjectEditorView._alarmClassObjectEditorViewListener);
			}

			return bEquals;
		}

		public override int GetHashCode()
		{
			return _alarmClassObjectEditorViewListener.GetHashCode();
		}
		
		#region generated code 
		/// <summary>
		/// Layout: the lower splitter holds the notification actions group at the top and the
		/// display options group at the bottom. Inside the top group, the upper splitter holds the
		/// actions table and a details group in which the four detail views are stacked. The
		/// priority spinner is capped at 255.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AbstractAlarmClassObjectEditorView));
			this._panelAll = new System.Windows.Forms.Panel();
			this._lowerSplitContainer = new System.Windows.Forms.SplitContainer();
			this._gbNotificationActions = new System.Windows.Forms.GroupBox();
			this._upperSplitContainer = new System.Windows.Forms.SplitContainer();
			this._tblNotificationActions = new PELTELOR.ElreVia.AlarmConfigurationEditors.Common.ColumnWidthPreservingTreeTable();
			this._gbDetails = new System.Windows.Forms.GroupBox();
			this._callDetailView = new PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.DetailViews.CallDetailView();
			this._executeDetailView = new PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.DetailViews.ExecuteDetailView();
			this._variableDetailView = new PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.DetailViews.VariableDetailView();
			this._messageDetailView = new PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.DetailViews.MessageDetailView();
			this._gbDisplayOptions = new System.Windows.Forms.GroupBox();
			this._tblDisplayOptions = new PELTELOR.ElreVia.AlarmConfigurationEditors.Common.ColumnWidthPreservingTreeTable();
			this._nudPriority = new System.Windows.Forms.NumericUpDown();
			this._gbAcknowledgement = new System.Windows.Forms.GroupBox();
			this._cbAcknownledgeSeparately = new System.Windows.Forms.CheckBox();
			this._cmbAcknownledgement = new System.Windows.Forms.ComboBox();
			this._lbAcknowledgement = new System.Windows.Forms.Label();
			this._cbArchiving = new System.Windows.Forms.CheckBox();
			this._lbPriority = new System.Windows.Forms.Label();
			this._panelAll.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._lowerSplitContainer)).BeginInit();
			this._lowerSplitContainer.Panel1.SuspendLayout();
			this._lowerSplitContainer.Panel2.SuspendLayout();
			this._lowerSplitContainer.SuspendLayout();
			this._gbNotificationActions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._upperSplitContainer)).BeginInit();
			this._upperSplitContainer.Panel1.SuspendLayout();
			this._upperSplitContainer.Panel2.SuspendLayout();
			this._upperSplitContainer.SuspendLayout();
			this._gbDetails.SuspendLayout();
			this._gbDisplayOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._nudPriority)).BeginInit();
			this._gbAcknowledgement.SuspendLayout();
			this.SuspendLayout();
			// 
			// _panelAll
			// 
			resources.ApplyResources(this._panelAll, "_panelAll");
			this._panelAll.Controls.Add(this._lowerSplitContainer);
			this._panelAll.Controls.Add(this._nudPriority);
			this._panelAll.Controls.Add(this._gbAcknowledgement);
			this._panelAll.Controls.Add(this._cbArchiving);
			this._panelAll.Controls.Add(this._lbPriority);
			this._panelAll.Name = "_panelAll";
			// 
			// _lowerSplitContainer
			// 
			resources.ApplyResources(this._lowerSplitContainer, "_lowerSplitContainer");
			this._lowerSplitContainer.Name = "_lowerSplitContainer";
			// 
			// _lowerSplitContainer.Panel1
			// 
			this._lowerSplitContainer.Panel1.Controls.Add(this._gbNotificationActions);
			// 
			// _lowerSplitContainer.Panel2
			// 
			this._lowerSplitContainer.Panel2.Controls.Add(this._gbDisplayOptions);
			this._lowerSplitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this._lowerSplitContainer_SplitterMoved);
			// 
			// _gbNotificationActions
			// 
			resources.ApplyResources(this._gbNotificationActions, "_gbNotificationActions");
			this._gbNotificationActions.Controls.Add(this._upperSplitContainer);
			this._gbNotificationActions.Name = "_gbNotificationActions";
			this._gbNotificationActions.TabStop = false;
			// 
			// _upperSplitContainer
			// 
			resources.ApplyResources(this._upperSplitContainer, "_upperSplitContainer");
			this._upperSplitContainer.Name = "_upperSplitContainer";
			// 
			// _upperSplitContainer.Panel1
			// 
			this._upperSplitContainer.Panel1.Controls.Add(this._tblNotificationActions);
			// 
			// _upperSplitContainer.Panel2
			// 
			this._upperSplitContainer.Panel2.Controls.Add(this._gbDetails);
			this._upperSplitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this._upperSplitContainer_SplitterMoved);
			// 
			// _tblNotificationActions
			// 
			resources.ApplyResources(this._tblNotificationActions, "_tblNotificationActions");
			this._tblNotificationActions.BackColor = System.Drawing.SystemColors.Window;
			this._tblNotificationActions.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._tblNotificationActions.DoNotShrinkColumnsAutomatically = false;
			this._tblNotificationActions.GridLines = true;
			this._tblNotificationActions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._tblNotificationActions.HideSelection = false;
			this._tblNotificationActions.ImmediateEdit = true;
			this._tblNotificationActions.Indent = 20;
			this._tblNotificationActions.KeepColumnWidthsAdjusted = true;
			this._tblNotificationActions.Model = null;
			this._tblNotificationActions.MultiSelect = true;
			this._tblNotificationActions.Name = "_tblNotificationActions";
			this._tblNotificationActions.OpenEditOnDblClk = true;
			this._tblNotificationActions.ReadOnly = false;
			this._tblNotificationActions.Scrollable = true;
			this._tblNotificationActions.ShowLines = false;
			this._tblNotificationActions.ShowPlusMinus = false;
			this._tblNotificationActions.ShowRootLines = false;
			this._tblNotificationActions.SelectionChanged += new System.EventHandler(this._tblNotificationActions_SelectionChanged);
			this._tblNotificationActions.Enter += new System.EventHandler(this._tblNotificationActions_Enter);
			this._tblNotificationActions.Leave += new System.EventHandler(this._tblNotificationActions_Leave);
			// 
			// _gbDetails
			// 
			resources.ApplyResources(this._gbDetails, "_gbDetails");
			this._gbDetails.Controls.Add(this._callDetailView);
			this._gbDetails.Controls.Add(this._executeDetailView);
			this._gbDetails.Controls.Add(this._variableDetailView);
			this._gbDetails.Controls.Add(this._messageDetailView);
			this._gbDetails.Name = "_gbDetails";
			this._gbDetails.TabStop = false;
			// 
			// _callDetailView
			// 
			resources.ApplyResources(this._callDetailView, "_callDetailView");
			this._callDetailView.Name = "_callDetailView";
			// 
			// _executeDetailView
			// 
			resources.ApplyResources(this._executeDetailView, "_executeDetailView");
			this._executeDetailView.Name = "_executeDetailView";
			// 
			// _variableDetailView
			// 
			resources.ApplyResources(this._variableDetailView, "_variableDetailView");
			this._variableDetailView.Name = "_variableDetailView";
			// 
			// _messageDetailView
			// 
			resources.ApplyResources(this._messageDetailView, "_messageDetailView");
			this._messageDetailView.Name = "_messageDetailView";
			// 
			// _gbDisplayOptions
			// 
			resources.ApplyResources(this._gbDisplayOptions, "_gbDisplayOptions");
			this._gbDisplayOptions.Controls.Add(this._tblDisplayOptions);
			this._gbDisplayOptions.Name = "_gbDisplayOptions";
			this._gbDisplayOptions.TabStop = false;
			// 
			// _tblDisplayOptions
			// 
			resources.ApplyResources(this._tblDisplayOptions, "_tblDisplayOptions");
			this._tblDisplayOptions.BackColor = System.Drawing.SystemColors.Window;
			this._tblDisplayOptions.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._tblDisplayOptions.DoNotShrinkColumnsAutomatically = false;
			this._tblDisplayOptions.GridLines = true;
			this._tblDisplayOptions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._tblDisplayOptions.HideSelection = false;
			this._tblDisplayOptions.ImmediateEdit = true;
			this._tblDisplayOptions.Indent = 20;
			this._tblDisplayOptions.KeepColumnWidthsAdjusted = true;
			this._tblDisplayOptions.Model = null;
			this._tblDisplayOptions.MultiSelect = false;
			this._tblDisplayOptions.Name = "_tblDisplayOptions";
			this._tblDisplayOptions.OpenEditOnDblClk = true;
			this._tblDisplayOptions.ReadOnly = false;
			this._tblDisplayOptions.Scrollable = true;
			this._tblDisplayOptions.ShowLines = false;
			this._tblDisplayOptions.ShowPlusMinus = false;
			this._tblDisplayOptions.ShowRootLines = false;
			// 
			// _nudPriority
			// 
			resources.ApplyResources(this._nudPriority, "_nudPriority");
			this._nudPriority.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this._nudPriority.Name = "_nudPriority";
			this._nudPriority.ValueChanged += new System.EventHandler(this._nudPriority_ValueChanged);
			// 
			// _gbAcknowledgement
			// 
			resources.ApplyResources(this._gbAcknowledgement, "_gbAcknowledgement");
			this._gbAcknowledgement.Controls.Add(this._cbAcknownledgeSeparately);
			this._gbAcknowledgement.Controls.Add(this._cmbAcknownledgement);
			this._gbAcknowledgement.Controls.Add(this._lbAcknowledgement);
			this._gbAcknowledgement.Name = "_gbAcknowledgement";
			this._gbAcknowledgement.TabStop = false;
			// 
			// _cbAcknownledgeSeparately
			// 
			resources.ApplyResources(this._cbAcknownledgeSeparately, "_cbAcknownledgeSeparately");
			this._cbAcknownledgeSeparately.Name = "_cbAcknownledgeSeparately";
			this._cbAcknownledgeSeparately.UseVisualStyleBackColor = true;
			this._cbAcknownledgeSeparately.CheckedChanged += new System.EventHandler(this._cbAcknownledgeSeparately_CheckedChanged);
			// 
			// _cmbAcknownledgement
			// 
			this._cmbAcknownledgement.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cmbAcknownledgement.FormattingEnabled = true;
			resources.ApplyResources(this._cmbAcknownledgement, "_cmbAcknownledgement");
			this._cmbAcknownledgement.Name = "_cmbAcknownledgement";
			this._cmbAcknownledgement.SelectedIndexChanged += new System.EventHandler(this._cmbAcknownledgement_SelectedIndexChanged);
			// 
			// _lbAcknowledgement
			// 
			resources.ApplyResources(this._lbAcknowledgement, "_lbAcknowledgement");
			this._lbAcknowledgement.Name = "_lbAcknowledgement";
			// 
			// _cbArchiving
			// 
			resources.ApplyResources(this._cbArchiving, "_cbArchiving");
			this._cbArchiving.Name = "_cbArchiving";
			this._cbArchiving.UseVisualStyleBackColor = true;
			this._cbArchiving.CheckedChanged += new System.EventHandler(this._cbArchiving_CheckedChanged);
			// 
			// _lbPriority
			// 
			resources.ApplyResources(this._lbPriority, "_lbPriority");
			this._lbPriority.Name = "_lbPriority";
			// 
			// AlarmClassObjectEditorView
			// 
			this.Controls.Add(this._panelAll);
			resources.ApplyResources(this, "$this");
			this.Name = "AlarmClassObjectEditorView";
			this._panelAll.ResumeLayout(false);
			this._panelAll.PerformLayout();
			this._lowerSplitContainer.Panel1.ResumeLayout(false);
			this._lowerSplitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._lowerSplitContainer)).EndInit();
			this._lowerSplitContainer.ResumeLayout(false);
			this._gbNotificationActions.ResumeLayout(false);
			this._upperSplitContainer.Panel1.ResumeLayout(false);
			this._upperSplitContainer.Panel1.PerformLayout();
			this._upperSplitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._upperSplitContainer)).EndInit();
			this._upperSplitContainer.ResumeLayout(false);
			this._gbDetails.ResumeLayout(false);
			this._gbDisplayOptions.ResumeLayout(false);
			this._gbDisplayOptions.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._nudPriority)).EndInit();
			this._gbAcknowledgement.ResumeLayout(false);
			this._gbAcknowledgement.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion 

		#region Eventhandler
		/// <summary>
		/// Only user edits are forwarded; updates caused by the controller are ignored. The Maximum
		/// of 255 and the default Minimum of 0 keep the value within byte range for the cast.
		/// </summary>
		private void _nudPriority_ValueChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
			{
				_alarmClassObjectEditorViewListener.PriorityChanged((byte)_nudPriority.Value);
			}
		}

		private void _cbArchiving_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
			{
				_alarmClassObjectEditorViewListener.ArchivingChanged(_cbArchiving.Checked);
			}
		}

		private void _cbAcknownledgeSeparately_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
			{
				_alarmClassObjectEditorViewListener.AcknowledgeSeparatelyChanged(_cbAcknownledgeSeparately.Checked);
			}
		}

		private void _cmbAcknownledgement_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
			{
				// The combo items are the AcknowledgeMethod values that SetAcknowledgeMethods
				// added, so the selected item is cast back to that type.
				AcknowledgeMethod acknowledgeMethod = (AcknowledgeMethod)_cmbAcknownledgement.SelectedItem;
				_alarmClassObjectEditorViewListener.AcknowledgeMethodChanged(acknowledgeMethod);
				SetAcknowledgeMethodTooltip(acknowledgeMethod);
			}
		}

		/// <summary>
		/// This handler does not check `_bFromController`, so it reports programmatic selection
		/// changes too. Each selected view node is mapped to its model node and then to that node's
		/// index in the model sentinel. An empty selection sends an empty array.
		/// </summary>
		private void _tblNotificationActions_SelectionChanged(object sender, EventArgs e)
		{
			AlarmNotificationTreeTableModel model = (AlarmNotificationTreeTableModel)_tblNotificationActions.Model;

			TreeTableViewNode[] nodes = new TreeTableViewNode[_tblNotificationActions.SelectedNodes.Count];
			_tblNotificationActions.SelectedNodes.CopyTo(nodes, 0);
			List<int> selectedIndexList = new List<int>();

			foreach (TreeTableViewNode node in nodes)
			{
				AlarmNotificationTreeTableNode selectedNode = (AlarmNotificationTreeTableNode)_tblNotificationActions.GetModelNode(node);

				selectedIndexList.Add(model.Sentinel.GetIndex(selectedNode));
			}

			int[] selectedIndex = selectedIndexList.ToArray();

			_alarmClassObjectEditorViewListener.SelectedNotificationActionsChanged(selectedIndex);
		}

		/// <summary>
		/// The Y coordinate is saved only for splitter moves made by the user, not for moves caused
		/// by resizing or restoring.
		/// </summary>
		private void _lowerSplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
		{
			if (!_bFromController)
			{
				LocalOptions.Instance.SetAlarmClassLowerSplitterPosition(e.Y);
			}
		}

		private void _upperSplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
		{
			if (!_bFromController)
			{
				LocalOptions.Instance.SetAlarmClassUpperSplitterPosition(e.Y);
			}
		}

		private void _callNofiableFbInstanceLaunchInputAssistantButton_Click(object sender, EventArgs e)
		{
			_alarmClassObjectEditorViewListener.FunctionblockInstanceLaunchInputAssistant();
		}
		#endregion

		#region Override
		/// <summary>
		/// Resizing can move the splitters. The flag keeps those moves from overwriting the
		/// positions saved in LocalOptions.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			_bFromController = true;
			try
			{
				base.OnResize(e);
			}
			finally
			{
				_bFromController = false;
			}
		}
		#endregion

		#region IAlarmClassObjectEditorModelListener Members

		public void InitializeIntellisenseVariableNotifiable(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategoriesLValue, IInputAssistantCategory[] inputAssistantCategoriesRValue, IInputAssistantCategory[] intellisenseCategories)
		{
			_variableDetailView.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategoriesLValue, inputAssistantCategoriesRValue, intellisenseCategories, this);
		}

		public void InitializeIntellisenseCallNotifiable(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories)
		{
			_callDetailView.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, this);
		}

		/// <summary>
		/// Writes a value pushed by the controller. The flag keeps ValueChanged from reporting it
		/// back, and the finally block clears the flag even if setting the value throws.
		/// </summary>
		public void PriorityChanged(byte byPriority)
		{
			_bFromController = true;
			try
			{
				_nudPriority.Value = byPriority;
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void ArchivingChanged(bool bArchiving)
		{
			_bFromController = true;
			try
			{
				_cbArchiving.Checked = bArchiving;
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void SetFocus(EditorPosition position)
		{
			// Focuses the position without selecting any text.
			this.SetFocus(position, 0, 0);
		}

		/// <param name="iLength">
		/// Specifies the length in chars of the section to be modified.</param>
		public void SetFocus(EditorPosition position, short sPositionOffset, int iLength)
		{
			// Clears the pending edit position in all three tables, so that only the table chosen
			// below keeps an edit target.
			_tblNotificationActions.SetEditPositionOffset(null, -1, -1, true);
			_tblDisplayOptions.SetEditPositionOffset(null, -1, -1, true);
			_callDetailView.TableAdditionalParameter.SetEditPositionOffset(null, -1, -1, true);
			
			
			switch (position)
			{
				case EditorPosition.POS_PRIORITY:
					_nudPriority.Focus();
					break;
				case EditorPosition.POS_ARCHIVING:
					_cbArchiving.Focus();
					break;
				case EditorPosition.POS_ACKNOWLEDGEMENT:
					_cmbAcknownledgement.Focus();
					break;
				case EditorPosition.POS_ACKNOWLEDGE_SEPARATELY:
					_cbAcknownledgeSeparately.Focus();
					break;
				case EditorPosition.POS_L_VALUE:
					// Text-field positions first make the matching detail view visible, reusing
					// the notifiable last recorded for that kind so the group caption is kept.
					this.ActivateDetailView(SubObject.VariableNotifiable);
					SetFocus(_variableDetailView.TextBoxLValue, sPositionOffset, iLength);
					break;
				case EditorPosition.POS_R_VALUE:
					this.ActivateDetailView(SubObject.VariableNotifiable);
					SetFocus(_variableDetailView.TextBoxRValue, sPositionOffset, iLength);
					break;
				case EditorPosition.POS_MESSAGE:
					this.ActivateDetailView(SubObject.MessageNotifiable);
					_messageDetailView.TextBoxMessage.Focus();
					_messageDetailView.TextBoxMessage.Select(sPositionOffset, iLength);
					break;
				case EditorPosition.POS_EXECUTABLE:
					this.ActivateDetailView(SubObject.ExecuteNotifiable);
					_executeDetailView.TextBoxExecutable.Focus();
					_executeDetailView.TextBoxExecutable.Select(sPositionOffset, iLength);
					break;
				case EditorPosition.POS_PARAMETER:
					this.ActivateDetailView(SubObject.ExecuteNotifiable);
					_executeDetailView.TextBoxParameter.Focus();
					_executeDetailView.TextBoxParameter.Select(sPositionOffset, iLength);
					break;
				case EditorPosition.POS_FUNCTION_BLOCK_INSTANCE:
					this.ActivateDetailView(SubObject.CallNotifiable);
					SetFocus(_callDetailView.TextBoxFBInstance, sPositionOffset, iLength);
					break;
				default:
					// All other positions are treated as table cells. For display options the
					// decoded row is a row identifier, which FindRow turns into a node index;
					// FindRow returns -1 when nothing matches.
					EmbeddedSubelement eEmbeddedSubelement = 0;
					int nRow = -1;
					byte nCol = byte.MaxValue;
					if (APEnvironment.EditorPositionCalculator.DetermineEditorPosition(position, ref eEmbeddedSubelement, ref nRow, ref nCol))
					{
						TreeTableView tblEditor = null;
						switch (eEmbeddedSubelement)
						{
							case EmbeddedSubelement.NotificationActionsTable:
								tblEditor = _tblNotificationActions;
								break;
							case EmbeddedSubelement.DisplayOptionsTable:
								tblEditor = _tblDisplayOptions;
								nRow = FindRow(nRow);
								break;
							case EmbeddedSubelement.CallAdditionalParameterTable:
								tblEditor = _callDetailView.TableAdditionalParameter;
								break;
						}
						FocusCell(tblEditor, nRow, nCol, sPositionOffset, iLength, true);
					}
					break;
			}
		}

		/// <summary>
		/// Focus the cells of the model.
		/// </summary>
		public void FocusCell(int iRow, int iCol)
		{
			// Targets the notification actions table only, with no text selection; the last
			// argument is false here, unlike in SetFocus.
			FocusCell(_tblNotificationActions, iRow, (byte)iCol, 0, 0, false);
		}

		/// <summary>
		/// Rebuilds the combo items in the given order and rebuilds the bitmap map. A method gets a
		/// tooltip picture only if it has a name in the static map and the resource loads.
		/// Otherwise its tooltip shows no picture.
		/// </summary>
		public void SetAcknowledgeMethods(AcknowledgeMethod[] acknowledgeMethods)
		{
			_bFromController = true;
			try
			{
				_mapAcknowledgeMethodBitmaps = new Dictionary<AcknowledgeMethod, Bitmap>();

				_cmbAcknownledgement.Items.Clear();
				foreach (AcknowledgeMethod acknowledgeMethod in acknowledgeMethods)
				{
					_cmbAcknownledgement.Items.Add(acknowledgeMethod);

					string stBitmapName;
					if (s_mapAcknowledgeMethodBitmapNames.TryGetValue(acknowledgeMethod, out stBitmapName))
					{
						Bitmap bitmap = APEnvironment.Engine.ResourceManager.GetBitmap(this.GetType(), "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources." + stBitmapName);
						if (bitmap != null)
						{
							_mapAcknowledgeMethodBitmaps.Add(acknowledgeMethod, bitmap);
						}
					}
				}
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void AcknowledgeMethodChanged(AcknowledgeMethod acknowledgeMethod)
		{
			_bFromController = true;
			try
			{
				// The flag stops SelectedIndexChanged from sending the value back. The tooltip
				// picture is updated here, because the handler skips it while the flag is set.
				_cmbAcknownledgement.SelectedItem = acknowledgeMethod;
				SetAcknowledgeMethodTooltip(acknowledgeMethod);
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void AcknowledgeSeparatelyChanged(bool bAcknowledgeSeparately)
		{
			_bFromController = true;
			try
			{
				_cbAcknownledgeSeparately.Checked = bAcknowledgeSeparately;

			}
			finally
			{
				_bFromController = false;
			}
		}

		public void SetTableModel(AlarmNotificationTreeTableModel tableModel)
		{
			_bFromController = true;
			try
			{
				// Any exception raised while assigning the model is discarded; the flag is still
				// reset in the finally block.
				_tblNotificationActions.Model = tableModel;
			}
			catch { }
			finally
			{
				_bFromController = false;
			}
		}

		public void SelectAll()
		{
			_bFromController = true;
			try
			{
				// Only the nodes in the table's Nodes collection are marked as selected.
				foreach (TreeTableViewNode rtn in this._tblNotificationActions.Nodes)
				{
					rtn.Selected = true;
				}
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void SetTableModel(DisplayOptionsTreeTableModel tableModel)
		{
			_bFromController = true;
			try
			{
				_tblDisplayOptions.Model = tableModel;
			}
			catch { }
			finally
			{
				_bFromController = false;
			}
		}

		public void BeginUpdate(AlarmNotificationTreeTableModel tableModel)
		{
			_tblNotificationActions.BeginUpdate();
		}

		public void EndUpdate(AlarmNotificationTreeTableModel tableModel)
		{
			_tblNotificationActions.EndUpdate();
		}

		/// <summary>
		/// At most one detail view is visible, and none at all if detailView matches no kind. The
		/// group caption shows the notifiable's name, or the default label when it is null.
		/// </summary>
		public void ActivateDetailView(SubObject detailView, IAlarmNotifiable alarmNotifiable)
		{
			_messageDetailView.Visible = SubObject.MessageNotifiable == detailView;
			_variableDetailView.Visible = SubObject.VariableNotifiable == detailView;
			_executeDetailView.Visible = SubObject.ExecuteNotifiable == detailView;
			_callDetailView.Visible = SubObject.CallNotifiable == detailView;
						
			if (alarmNotifiable == null)
			{
				_gbDetails.Text = Strings.NotificationTableDetails_Label;
			}
			else
			{
				_gbDetails.Text = alarmNotifiable.Name;
			}

			// Only the first notifiable recorded for each kind is kept; later calls for the same
			// kind do not replace it.
			if (!_mapSubObjectToIAlarmNotifiable.ContainsKey(detailView))
			{
				_mapSubObjectToIAlarmNotifiable.Add(detailView, alarmNotifiable);
			}
		}

		public void LValueChanged(string stLValue)
		{
			_variableDetailView.LValueChanged(stLValue);
		}

		public void RValueChanged(string stRValue)
		{
			_variableDetailView.RValueChanged(stRValue);
		}

		public void MessageChanged(string stMessage)
		{
			_messageDetailView.MessageChanged(stMessage);
		}

		public void ExecutableChanged(string stExecutable)
		{
			_executeDetailView.ExecutableChanged(stExecutable);
		}

		public void ParametersChanged(string stParameters)
		{
			_executeDetailView.ParametersChanged(stParameters);
		}

		public void FunctionblockInstanceChanged(string stFunctionblockInstance)
		{
			_callDetailView.FunctionblockInstanceChanged(stFunctionblockInstance);
		}

		public void AdditionalParameterStructureChanged(string stStructure)
		{
			string stText = null;
			// A null or empty structure name shows the "empty" text. Otherwise the name is
			// formatted into the group box caption.
			if (string.IsNullOrEmpty(stStructure))
			{
				stText = Strings.AdditionalParameterStructureEmpty_Text;
			}
			else
			{
				stText = string.Format(Strings.AdditionalParameterStructure_Text, stStructure);
			}

			_callDetailView.GroupBox.Text = stText;
		}

		public void SetTableModel(AdditionalParameterStructureTreeTableModel tableModel)
		{
			_bFromController = true;
			try
			{
				_callDetailView.TableAdditionalParameter.Model = tableModel;
			}
			catch { }
			finally
			{
				_bFromController = false;
			}
		}

		public void SetAdditionalParameterStructureError(string stErrorMsg)
		{
			_callDetailView.InvalidPOUType(stErrorMsg);
		}

		public void ShowWaitCursor(bool bWaitCursor)
		{
			if (bWaitCursor)
			{
				this.Cursor = Cursors.WaitCursor;
			}
			else
			{
				this.Cursor = Cursors.Default;
			}
		}

		public override void FocusLost(Control control, AbstractTreeTableModel treeTableModel)
		{
			// Losing focus in any control clears the selection by calling SetSelection(0,0).
			SetSelection(0,0);
		}
		
		public override void FocusGot(Control control, AbstractTreeTableModel treeTableModel, int iCaretPosition)
		{
			// A control without a table model is reported by its control name and caret position.
			if (treeTableModel == null)
			{
				_alarmClassObjectEditorViewListener.FocusGot(control.Name, iCaretPosition);
				return;
			}

			int iIndexColumn = 0;

			TreeTableViewNode treeTableViewNode = null;

			if (_tblNotificationActions.HasModel(treeTableModel))
			{
				// For a table, the focused node's row and column are reported together with the
				// sub-element. A table model that matches neither table, such as display options,
				// reports nothing.
				treeTableViewNode = _tblNotificationActions.GetFocusedNode(out iIndexColumn);
				_alarmClassObjectEditorViewListener.FocusGot(EmbeddedSubelement.NotificationActionsTable, treeTableViewNode.Index, iIndexColumn, iCaretPosition);
				return;
			}

			if (_callDetailView.TableAdditionalParameter.HasModel(treeTableModel))
			{
				treeTableViewNode = _callDetailView.TableAdditionalParameter.GetFocusedNode(out iIndexColumn);
				_alarmClassObjectEditorViewListener.FocusGot(EmbeddedSubelement.CallAdditionalParameterTable, treeTableViewNode.Index, iIndexColumn, iCaretPosition);
			}
		}
		#endregion

		#region Helpers
		/// <summary>
		/// Linear search for the display options node whose State, cast to int, equals the
		/// identifier. For example, identifier 3 against states [1, 3, 5] returns index 1. The
		/// result is -1 when there is no model, no node array or no match.
		/// </summary>
		private int FindRow(int iRowIdentifier)
		{
			int iIndex = -1;
			DisplayOptionsTreeTableModel displayOptionsModel = _tblDisplayOptions.Model as DisplayOptionsTreeTableModel;

			if (displayOptionsModel != null)
			{
				DisplayOptionsTreeTableNode[] nodes = displayOptionsModel.Nodes;
				if (nodes != null)
				{
					bool bFound = false;
					int iCount = 0;
					while (!bFound && iCount < nodes.Length)
					{
						bFound = iRowIdentifier == (int)nodes[iCount].State;
						if (bFound)
						{
							iIndex = iCount;
						}
						else
						{
							iCount++;
						}
					}
				}
			}
			return iIndex;
		}
		
		private void ActivateDetailView(SubObject detailView)
		{
			// If nothing was recorded for this kind, the notifiable stays null and the caption
			// falls back to the default label.
			IAlarmNotifiable iAlarmNotifiable = null;
			_mapSubObjectToIAlarmNotifiable.TryGetValue(detailView, out iAlarmNotifiable);
			
			this.ActivateDetailView(detailView, iAlarmNotifiable);
		}

		private void SetAcknowledgeMethodTooltip(AcknowledgeMethod acknowledgeMethod)
		{
			Bitmap bitmap = null;
			// A method without a loaded bitmap leaves the bitmap null, so the tooltip shows no
			// picture.
			_mapAcknowledgeMethodBitmaps.TryGetValue(acknowledgeMethod, out bitmap);
			_toolTip1.Bitmap = bitmap;
		}

		private void _tblNotificationActions_Enter(object sender, EventArgs e)
		{
			// Read by CanExecuteStandardCommand and ExecuteStandardCommand.
			_bTableNotificationActionsHasFocus = true;
		}

		private void _tblNotificationActions_Leave(object sender, EventArgs e)
		{
			_bTableNotificationActionsHasFocus = false;
		}
		#endregion

		#region Fields
		/// <summary>
		/// Fallback splitter distances, used when nothing is stored or when the stored value does
		/// not fit the current size.
		/// </summary>
		private const int LOWER_SPLITTE_POSITION = 300;
		private const int UPPER_SPLITTE_POSITION = 110;
		private   Panel       _panelAll;
		private   Label       _lbPriority;    
		private ImageTooltip _toolTip1;
		private CheckBox      _cbArchiving;       
		private GroupBox _gbAcknowledgement;
		private ComboBox _cmbAcknownledgement;
		private CheckBox _cbAcknownledgeSeparately;
		private Label _lbAcknowledgement;      

		private GroupBox _gbNotificationActions;
		private GroupBox _gbDisplayOptions;

		private ColumnWidthPreservingTreeTable _tblDisplayOptions;
		private ColumnWidthPreservingTreeTable _tblNotificationActions;  
		private GroupBox _gbDetails; 
		private IAlarmClassObjectEditorViewListener _alarmClassObjectEditorViewListener;
		private IEditor _alarmClassObjectEditor;
		/// <summary>
		/// True while the view itself is changing controls, because of controller updates, resizing
		/// or restoring splitters. Change handlers check it so they do not forward those changes.
		/// </summary>
		private bool _bFromController;
		private bool _bTableNotificationActionsHasFocus;		

		/// <summary>
		/// Holds the first notifiable seen for each detail view kind; ActivateDetailView(SubObject)
		/// uses it to restore the caption.
		/// </summary>
		private Dictionary<SubObject, IAlarmNotifiable> _mapSubObjectToIAlarmNotifiable = new Dictionary<SubObject,IAlarmNotifiable>();

		private Dictionary<AcknowledgeMethod, Bitmap> _mapAcknowledgeMethodBitmaps = new Dictionary<AcknowledgeMethod,Bitmap>();
		/// <summary>
		/// Maps each of the five acknowledgement methods to a bitmap file name; it is filled by the
		/// static constructor.
		/// </summary>
		private static Dictionary<AcknowledgeMethod, string> s_mapAcknowledgeMethodBitmapNames = new Dictionary<AcknowledgeMethod, string>();
		private MessageDetailView _messageDetailView;
		private VariableDetailView _variableDetailView;
		private ExecuteDetailView _executeDetailView;
		private CallDetailView _callDetailView;
		private NumericUpDown _nudPriority;
		/// <summary>
		/// Fills the static name map once per type; the bitmaps themselves are loaded per instance
		/// in SetAcknowledgeMethods.
		/// </summary>
		static AbstractAlarmClassObjectEditorView()
		{
			s_mapAcknowledgeMethodBitmapNames = new Dictionary<AcknowledgeMethod,string>();
			s_mapAcknowledgeMethodBitmapNames.Add(AcknowledgeMethod.ACK,     "ACK_tooltip.png");
			s_mapAcknowledgeMethodBitmapNames.Add(AcknowledgeMethod.ACK_REP, "ACK_REP_tooltip.png");
			s_mapAcknowledgeMethodBitmapNames.Add(AcknowledgeMethod.ACK_REP_ACK, "ACK_REP_ACK_tooltip.png");
			s_mapAcknowledgeMethodBitmapNames.Add(AcknowledgeMethod.REP,     "REP_tooltip.png");
			s_mapAcknowledgeMethodBitmapNames.Add(AcknowledgeMethod.REP_ACK, "REP_ACK_tooltip.png");
		}
		private SplitContainer _lowerSplitContainer;
		private SplitContainer _upperSplitContainer;
		#endregion
	}
}
