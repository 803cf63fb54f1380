/*
 * Provides a configuration page for a list of variable comparisons sharing one delay, all held in
 * a single CompareVariableListModel. Reload fills the model from a data wrapper built around the
 * test action, SaveAndValidate writes it back the same way, and the Add and Remove buttons change
 * the model's node list directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMMonitoring
{
    public partial class CompareVariableList : UserControl, ITestCaseConfiguratorPage
    {
        private readonly CompareVariableListModel _model = new CompareVariableListModel();
        private ITestAction _action = null;
        private string _stName = "Compare variable";


        public CompareVariableList()
        {
            InitializeComponent();
            // The tree table and the binding source must get the same _model instance, replacing
            // the designer's type-only data source, so the delay box edits the live model.
            this._variablesTreeTableView.Model = _model;
            this._compareVariableListModelBindingSource.DataSource = _model;
        }

        // constructor
        public CompareVariableList(ITestAction action)
            : this()
        {
            this._action = action;

            Reload();
        }

        #region ITestCaseConfiguratorPage Members

        public string PageName
        {
            get { return this._stName; }
        }

        public Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            this._variablesTreeTableView.BeginUpdate();
            // BeginUpdate and EndUpdate keep the view from redrawing node by node while the model
            // is refilled.
            this._model.Load(TDMonitoringHelper.CreateDataWrapper(this._action), null);
            this._variablesTreeTableView.EndUpdate();
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            // Success is reported whenever Save returns without throwing.
            this._model.Save(TDMonitoringHelper.CreateDataWrapper(this._action));

            stMessage = "";
            failedControl = null;
            return true;
        }

        public bool CanExecuteStandardCommand(System.Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(System.Guid commandGuid)
        {
        }

        #endregion

        private void _variablesTreeTableView_SelectionChanged(object sender, EventArgs e)
        {
            // Remove is enabled only while at least one row is selected.
            this._removeButton.Enabled = this._variablesTreeTableView.SelectedNodes.Count > 0;
        }

        private void _addButton_Click(object sender, EventArgs e)
        {
            _model.AddNewNode();
        }

        private void _removeButton_Click(object sender, EventArgs e)
        {
            // Selected view rows are mapped to their model nodes; Cast is lazy, so the selection
            // is read when Remove enumerates it.
            var nodes = _variablesTreeTableView.SelectedNodes.Select(_variablesTreeTableView.GetModelNode).Cast<CompareVariableListNode>();
            _model.Remove(nodes);
        }
    }
}
