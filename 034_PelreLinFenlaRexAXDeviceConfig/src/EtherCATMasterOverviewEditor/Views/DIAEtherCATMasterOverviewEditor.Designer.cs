using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls;
using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Interfaces;
using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Models;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.CustomizedEditor;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.Core.Interface.Constants;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Views
{
    public partial class DIAEtherCATMasterOverviewEditor
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            _parametersTree = new DIATreeTableView<CheckBoxTreeTableViewRenderer, CheckBoxTreeTableViewEditor>(this);
            _toolPanel = new Panel();
            _btUpdateHistory = new Button();
            _btAutoUpdate = new CheckBox();
            _toolPanel.SuspendLayout();
            SuspendLayout();
            // 
            // _parametersTree
            // 
            _parametersTree.AllowColumnReorder = false;
            _parametersTree.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right;
            _parametersTree.AutoRestoreSelection = false;
            _parametersTree.AutoSize = true;
            _parametersTree.BackColor = System.Drawing.SystemColors.Window;
            _parametersTree.BorderStyle = BorderStyle.Fixed3D;
            _parametersTree.DoNotShrinkColumnsAutomatically = true;
            _parametersTree.ForceFocusOnClick = false;
            _parametersTree.GridLines = true;
            _parametersTree.HideSelection = false;
            _parametersTree.ImmediateEdit = true;
            _parametersTree.Indent = 20;
            _parametersTree.KeepColumnWidthsAdjusted = false;
            _parametersTree.Location = new System.Drawing.Point(0, 28);
            _parametersTree.Model = null;
            _parametersTree.MultiSelect = false;
            _parametersTree.Name = "_parametersTree";
            _parametersTree.NoSearchStrings = false;
            _parametersTree.OnlyWhenFocused = false;
            _parametersTree.OpenEditOnDblClk = false;
            _parametersTree.ReadOnly = false;
            _parametersTree.Scrollable = true;
            _parametersTree.ShowLines = true;
            _parametersTree.ShowPlusMinus = true;
            _parametersTree.ShowRootLines = true;
            _parametersTree.Size = new System.Drawing.Size(338, 310);
            _parametersTree.TabIndex = 2;
            _parametersTree.ToggleOnDblClk = false;
            // 
            // _toolPanel
            // 
            _toolPanel.Controls.Add(_btUpdateHistory);
            _toolPanel.Controls.Add(_btAutoUpdate);
            _toolPanel.Location = new System.Drawing.Point(0, 0);
            _toolPanel.Name = "_toolPanel";
            _toolPanel.Size = new System.Drawing.Size(338, 25);
            _toolPanel.TabIndex = 0;
            _toolPanel.TabStop = true;
            // 
            // _btUpdateHistory
            // 
            _btUpdateHistory.FlatStyle = FlatStyle.System;
            _btUpdateHistory.Location = new System.Drawing.Point(0, 0);
            _btUpdateHistory.Name = "_btUpdateHistory";
            _btUpdateHistory.Size = new System.Drawing.Size(76, 22);
            _btUpdateHistory.TabIndex = 0;
            _btUpdateHistory.Text = Resource.ECAT_OVERVIEW_PAGE_UPDATE_HISTORY;
            _btUpdateHistory.Click += OnBtnUpdateHistoryClick;
            // 
            // _btAutoUpdate
            // 
            _btAutoUpdate.Appearance = System.Windows.Forms.Appearance.Button;
            _btAutoUpdate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            _btAutoUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _btAutoUpdate.Location = new System.Drawing.Point(90, 0);
            _btAutoUpdate.Name = "_btAutoUpdate";
            _btAutoUpdate.Size = new System.Drawing.Size(78, 22);
            _btAutoUpdate.TabIndex = 1;
            _btAutoUpdate.Text = Resource.ECAT_OVERVIEW_PAGE_AUTO_UPDATE;
            _btAutoUpdate.Click += OnBtnAutoUpdateClick;
            // 
            // DIAEtherCATMasterOverviewEditor
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_toolPanel);
            Controls.Add(_parametersTree);
            Name = "DIAEtherCATMasterOverviewEditor";
            Size = new System.Drawing.Size(338, 338);
            _toolPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private DIATreeTableView<CheckBoxTreeTableViewRenderer, CheckBoxTreeTableViewEditor> _parametersTree;
        private Panel _toolPanel;
        private Button _btUpdateHistory;
        private CheckBox _btAutoUpdate;
    }
}
