// Written for this build: part of 116's own code that was not shipped: the alarm group editor's view (its screen was not shipped; this is its plainest form).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.DetailViews;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using UserInputCallback = PELTELOR.ElreVia.IECTextEditor.UserInputCallback;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
    /// <summary>
    /// The alarm group editor: the group's deactivation, text list and storage above, the table of its alarms, and
    /// below the detail view of the selected alarm's observation (digital, upper or lower limit; the others are
    /// edited in the table's details column).
    /// </summary>
    [TypeGuid("{0E7C5A39-B1D2-4F84-A6E3-95C2D8B41F07}")]
    public sealed class AlarmGroupObjectEditorView : AlarmObjectEditorView, IEditorView, IAlarmGroupObjectEditorModelListener
    {
        readonly AlarmGroupObjectEditorController _controller;
        readonly SingleLineIECTextEditorControl _deactivationControl = new SingleLineIECTextEditorControl { Name = "_deactivationControl", Dock = DockStyle.Top };
        readonly ComboBox _cmbTextList = new ComboBox { Name = "_cmbTextList", Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        readonly ComboBox _cmbStorage = new ComboBox { Name = "_cmbStorage", Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        readonly Label _lbStorageError = new Label { Name = "_lbStorageError", Dock = DockStyle.Top, ForeColor = Color.Red, AutoSize = true };
        readonly ColumnWidthPreservingTreeTable _tblAlarms = new ColumnWidthPreservingTreeTable { Name = "_tblAlarms", Dock = DockStyle.Fill, MultiSelect = true, ImmediateEdit = true, GridLines = true };
        readonly Panel _detailPanel = new Panel { Dock = DockStyle.Bottom, Height = 90 };
        readonly DigitalDetailView _digitalDetailView = new DigitalDetailView { Dock = DockStyle.Fill, Visible = false };
        readonly HysteresisDetailView _hysteresisDetailView = new HysteresisDetailView { Dock = DockStyle.Fill, Visible = false };
        bool _bFromController;
        UserInputCallback _userInputCallback;

        public AlarmGroupObjectEditorView()
        {
            _controller = new AlarmGroupObjectEditorController(this);
            AlarmObjectEditorViewListener = _controller;
            _digitalDetailView.AlarmGroupObjectEditorViewListener = _controller;
            _hysteresisDetailView.AlarmGroupObjectEditorViewListener = _controller;

            _detailPanel.Controls.Add(_digitalDetailView);
            _detailPanel.Controls.Add(_hysteresisDetailView);
            Controls.Add(_tblAlarms);
            Controls.Add(_detailPanel);
            Controls.Add(_lbStorageError);
            Controls.Add(_cmbStorage);
            Controls.Add(_cmbTextList);
            Controls.Add(_deactivationControl);

            _deactivationControl.AttachEventHandler((s, e) => { if (!_bFromController) _controller.DeactivationChanged(_deactivationControl.Text); });
            _cmbTextList.SelectedIndexChanged += (s, e) => { if (!_bFromController && _cmbTextList.SelectedItem is ITextListAdapter) _controller.TextListChanged((ITextListAdapter)_cmbTextList.SelectedItem); };
            _cmbStorage.SelectedIndexChanged += (s, e) => { if (!_bFromController) _controller.StorageObjectChanged(_cmbStorage.SelectedItem as IAlarmStorageObject); };
            _tblAlarms.SelectionChanged += OnTableSelectionChanged;
            ActivateTreeTableViewContextMenu(_tblAlarms);
        }

        internal AlarmGroupObjectEditorController GetController()
        {
            return _controller;
        }

        /// <summary>The column of the table's focused cell; -1 when no cell has the focus.</summary>
        public int FocussedTableColumnIndex
        {
            get
            {
                int nColumn;
                return _tblAlarms.GetFocusedNode(out nColumn) == null ? -1 : nColumn;
            }
        }

        /// <summary>Asked before the user types into the group's fields: whether the input is refused (the group can't be changed).</summary>
        internal bool IsInputRefused(char c)
        {
            return _userInputCallback != null && _userInputCallback(c);
        }

        void OnTableSelectionChanged(object sender, EventArgs e)
        {
            AlarmTreeTableModel model = _tblAlarms.Model as AlarmTreeTableModel;
            if (model == null)
                return;
            var selection = new List<int>();
            foreach (TreeTableViewNode node in _tblAlarms.SelectedNodes)
            {
                int nIndex = model.Sentinel.GetIndex(_tblAlarms.GetModelNode(node));
                if (nIndex >= 0)
                    selection.Add(nIndex);
            }
            _controller.SelectedAlarmsChanged(selection.ToArray());
        }

        #region IEditorView

        public IEditor Editor
        {
            get { return _controller; }
        }

        public string Caption
        {
            get { return _controller.Caption; }
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return _controller.CanExecuteStandardCommand(commandGuid);
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            _controller.ExecuteStandardCommand(commandGuid);
        }

        #endregion

        protected override void Select(long nPosition, int nLength, long lPositionId, short sPositionOffset)
        {
            SetFocus((EditorPosition)lPositionId);
        }

        public override void FocusGot(Control control, AbstractTreeTableModel treeTableModel, int iCaretPosition)
        {
            if (treeTableModel == null)
            {
                _controller.FocusGot(control.Name, iCaretPosition);
                return;
            }
            int nColumn;
            TreeTableViewNode node = _tblAlarms.GetFocusedNode(out nColumn);
            if (node != null)
                _controller.FocusGot(EmbeddedSubelement.Alarm, node.Index, nColumn, iCaretPosition);
        }

        public override void FocusLost(Control control, AbstractTreeTableModel treeTableModel)
        {
            SetSelection(0, 0);
        }

        #region IAlarmGroupObjectEditorModelListener

        public void InitializeIntellisenseDeactivationAlarmGroup(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories)
        {
            _deactivationControl.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, this);
        }

        public void InitializeIntellisenseDigitalObservation(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories)
        {
            _digitalDetailView.InitializeIntellisenseDigitalObservation(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, this);
        }

        public void InitializeIntellisenseNumericObservation(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories)
        {
            _hysteresisDetailView.InitializeIntellisenseNumericObservation(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, this);
        }

        /// <summary>The observations of any type (change, areas) are edited in the table: no detail view to set up.</summary>
        public void InitializeIntellisenseAnyTypeObservation(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories)
        {
        }

        public void DeactivationChanged(string stDeactivation)
        {
            _bFromController = true;
            try { _deactivationControl.Text = stDeactivation; }
            finally { _bFromController = false; }
        }

        public void SetFocus(EditorPosition position)
        {
            EmbeddedSubelement eSubelement = EmbeddedSubelement.None;
            int nRow = -1;
            byte byColumn = 0;
            if (APEnvironment.EditorPositionCalculator.DetermineEditorPosition(position, ref eSubelement, ref nRow, ref byColumn))
            {
                AlarmTreeTableModel model = _tblAlarms.Model as AlarmTreeTableModel;
                // the row is named by the hash of its alarm's id
                for (int i = 0; model != null && i < model.RowCount; i++)
                {
                    IAlarm alarm = model.Nodes[i].Alarm;
                    if (alarm != null && alarm.ID != null && alarm.ID.GetHashCode() == nRow)
                        FocusCell(_tblAlarms, i, byColumn, 0, 0, false);
                }
                return;
            }
            switch (position)
            {
                case EditorPosition.Deactivation:
                    _deactivationControl.Focus();
                    break;
                case EditorPosition.Name:
                    _cmbTextList.Focus();
                    break;
                case EditorPosition.StorageProvider:
                    _cmbStorage.Focus();
                    break;
            }
        }

        public void FocusCell(int iRow, int iCol)
        {
            FocusCell(_tblAlarms, iRow, iCol, 0, 0, false);
        }

        public void SetTableModel(AlarmTreeTableModel tableModel)
        {
            _bFromController = true;
            try { _tblAlarms.Model = tableModel; }
            finally { _bFromController = false; }
        }

        public void SelectAll()
        {
            foreach (TreeTableViewNode node in _tblAlarms.Nodes)
                node.Selected = true;
        }

        public void ActivateDetailView(SubObject detailView, IObservationType observationType)
        {
            _digitalDetailView.Visible = detailView == SubObject.ObservationTypeDigital;
            _hysteresisDetailView.Visible = detailView == SubObject.ObservationTypeUpperLimit || detailView == SubObject.ObservationTypeLowerLimit;
            if (observationType != null)
                _hysteresisDetailView.ObservationType = observationType.Type;
        }

        public void SetTextListNames(ITextListAdapter[] textListAdapter)
        {
            _bFromController = true;
            try
            {
                object selected = _cmbTextList.SelectedItem;
                _cmbTextList.Items.Clear();
                if (textListAdapter != null)
                    _cmbTextList.Items.AddRange(textListAdapter);
                SelectTextList(selected as ITextListAdapter);
            }
            finally { _bFromController = false; }
        }

        public void SetTextListName(ITextListAdapter textListAdapter)
        {
            _bFromController = true;
            try
            {
                if (textListAdapter != null && !textListAdapter.Available && !_cmbTextList.Items.Contains(textListAdapter))
                    _cmbTextList.Items.Add(textListAdapter);
                SelectTextList(textListAdapter);
            }
            finally { _bFromController = false; }
        }

        void SelectTextList(ITextListAdapter adapter)
        {
            if (adapter == null)
                return;
            foreach (object item in _cmbTextList.Items)
            {
                ITextListAdapter candidate = item as ITextListAdapter;
                if (candidate != null && (candidate == adapter || candidate.TechnicalName == adapter.TechnicalName))
                {
                    _cmbTextList.SelectedItem = item;
                    return;
                }
            }
        }

        public void BeginUpdate(AlarmTreeTableModel tableModel)
        {
            _tblAlarms.BeginUpdate();
        }

        public void EndUpdate(AlarmTreeTableModel tableModel)
        {
            _tblAlarms.EndUpdate();
        }

        public void SetStorageObjects(IAlarmStorageObject[] storageObjects)
        {
            _bFromController = true;
            try
            {
                _cmbStorage.Items.Clear();
                if (storageObjects != null)
                    _cmbStorage.Items.AddRange(storageObjects);
            }
            finally { _bFromController = false; }
        }

        public void StorageObjectChanged(IAlarmStorageObject storageObject)
        {
            _bFromController = true;
            try
            {
                _lbStorageError.Text = string.Empty;
                _cmbStorage.SelectedItem = storageObject != null && _cmbStorage.Items.Contains(storageObject) ? storageObject : null;
            }
            finally { _bFromController = false; }
        }

        public void StorageObjectNotFound(string stErrMsg)
        {
            _lbStorageError.Text = stErrMsg;
        }

        public void ShowWaitCursor(bool bWaitCursor)
        {
            Cursor = bWaitCursor ? Cursors.WaitCursor : Cursors.Default;
        }

        public void SetUserInputCallback(UserInputCallback callback)
        {
            _userInputCallback = callback;
        }

        public void SetSupportedOperators(IExpressionObservation expressionObservation, OperatorAdapter[] operatorAdapter)
        {
            if (expressionObservation is IDigitalObservation)
                _digitalDetailView.SetSupportedOperators(operatorAdapter);
            else
                _hysteresisDetailView.SetSupportedOperators(operatorAdapter);
        }

        public void ObservedExpressionChanged(ObservationType observationType, string stExpression)
        {
            if (observationType == ObservationType.Digital)
                _digitalDetailView.ObservedExpressionChanged(stExpression);
            else if (observationType == ObservationType.UpperLimit || observationType == ObservationType.LowerLimit)
                _hysteresisDetailView.ObservedExpressionChanged(stExpression);
        }

        public void CompareOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter)
        {
            if (observationType == ObservationType.Digital)
                _digitalDetailView.SetOperator(operatorAdapter);
            else
                _hysteresisDetailView.SetOperator(operatorAdapter);
        }

        public void CompareExpressionChanged(ObservationType observationType, string stExpression)
        {
            if (observationType == ObservationType.Digital)
                _digitalDetailView.CompareExpressionChanged(stExpression);
            else
                _hysteresisDetailView.CompareExpressionChanged(stExpression);
        }

        public void HysteresisExpressionChanged(ObservationType observationType, string stExpression)
        {
            if (observationType == ObservationType.UpperLimit || observationType == ObservationType.LowerLimit)
                _hysteresisDetailView.HysteresisExpressionChanged(stExpression);
        }

        /// <summary>The areas have no detail view here (their bounds are edited in the table's details column).</summary>
        public void SetSupportedOperators(IAreaObservation areaObservation, OperatorAdapter[] lowerBoundsOperators, OperatorAdapter[] upperBoundsOperators)
        {
        }

        public void LowerBoundOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter)
        {
        }

        public void LowerBoundExpressionChanged(ObservationType observationType, string stExpression)
        {
        }

        public void UpperBoundOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter)
        {
        }

        public void UpperBoundExpressionChanged(ObservationType observationType, string stExpression)
        {
        }

        #endregion
    }

    /// <summary>Opens alarm groups in the alarm group editor.</summary>
    [TypeGuid("{6F2A9D14-83C5-4E07-B19A-D4E30C75B862}")]
    internal sealed class AlarmGroupObjectViewFactory : IModelessEditorViewFactory, IEditorViewFactory
    {
        public IEditorView Create()
        {
            return new AlarmGroupObjectEditorView();
        }

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return typeof(IAlarmGroupObject).IsAssignableFrom(objectType);
        }

        public string Name
        {
            get { return Strings.AlarmGroupObject_Name; }
        }

        public string Description
        {
            get { return Strings.AlarmGroupObjectEditor_Description; }
        }
    }
}
