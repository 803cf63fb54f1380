using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Properties;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.HighSpeedIO.View
{
    /// <summary>
    /// FB Instances Page.
    /// </summary>
    public class IECObjectsEditorPage : AssociatedHelpEditorPage, ICustomizedEditorPage
    {
        /// <summary>
        /// The HighSpeedIO configuration shown by the page.
        /// </summary>
        private IHighSpeedIOConfig _highSpeedIOConfig;

        /// <summary>
        /// Tree model used for FBIns page.
        /// </summary>
        private ViewModel.FBInstancesTreeTableModel _treeTableModel;

        /// <summary>
        /// Returns the shared project tree service instance.
        /// </summary>
        protected ProjectTreeService ProjectTreeService
        {
            get { return ProjectTreeService.Instance; }
        }

        /// <summary>
        /// The treeview is used to displayed FBIns.
        /// </summary>
        private TreeTableView _treeView = new TreeTableView();

        #region Constructors
        /// <summary>
        /// Create new IECObjectsEditorPage.
        /// </summary>
        public IECObjectsEditorPage(IHighSpeedIOConfig highSpeedIOConfig) : base(highSpeedIOConfig)
        {
            this.InitializeComponent();
            this.InitTreeView();

            _highSpeedIOConfig = highSpeedIOConfig;
            _treeTableModel = new ViewModel.FBInstancesTreeTableModel(highSpeedIOConfig);

            this._treeView.Model = _treeTableModel;
            this._panel.Controls.Add(_treeView);
            // The page listens for project structure changes until it is disposed.
            this.ProjectTreeService.ProjectStructureTransactionCompleted += OnProjectStructureTransactionCompleted;
           
        }

        void OnProjectStructureTransactionCompleted(object sender, PSChangedEventArgs e)
        {
            if (_highSpeedIOConfig == null)
            {
                return;
            }

            // Each transaction the configuration reports as handled refreshes the tree.
            if (_highSpeedIOConfig.OnPSTransactionCompleted(sender, e))
            {
                RefreshControl();
            }
        }

        private void RefreshControl()
        {
            _treeTableModel.Refresh();
            AdjustColumnWidths();
        }

        /// <summary>
        /// Same work as RefreshControl, exposed for callers outside the page.
        /// </summary>
        public void Reload()
        {
            _treeTableModel.Refresh();
            AdjustColumnWidths();
        }

        /// <summary>
        /// Initialize the treeview.
        /// </summary>
        private void InitTreeView()
        {
            this._treeView.OpenEditOnDblClk = true;
            this._treeView.ReadOnly = false;
            this._treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._treeView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._treeView.Indent = 20;
            this._treeView.GridLines = true;
        }

        /// <summary>
        /// Adjust the width of the columns in the treeview.
        /// </summary>
        private void AdjustColumnWidths()
        {
            try
            {
                int firstColWidth;
                using (Graphics g = this.CreateGraphics())
                {
                    // The first column is sized to a fixed sample string plus three indent levels;
                    // with an indent of 20 that adds 60 pixels.
                    firstColWidth = g.MeasureString("BCDRTBCDRTBCDRT", _treeView.Font).ToSize().Width;
                    firstColWidth += _treeView.Indent * 3;
                }

                if (_treeView.Columns.Count > 0)
                {
                    _treeView.Columns[0].Width = firstColWidth;
                }
                // Columns after the first are sized to their content.
                for (int i = 1; i < _treeView.Columns.Count; i++)
                {
                    _treeView.AdjustColumnWidth(i, true);                        
                }
            }
            catch
            {
            }
        }
        #endregion

        #region IEditorPageAppearance Members

        /// <summary>
        /// The control of the page to be used for displaying.
        /// </summary>
        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// The icon of the page to be used for displaying in tabs.
        /// </summary>
        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The name of the page.
        /// </summary>
        public string PageName
        {
            get { return Resources.IEC_OBJECTS_EDITOR_PAGE_NAME; }
        }

        /// <summary>
        /// The type of the page.
        /// </summary>
        public override string PageIdentifier
        {
            get { return "IECObjectsEditor"; }
        }


        /// <summary>
        /// Online makes the tree read-only; offline makes it editable again.
        /// </summary>
        internal void SetOnlineStatus(bool online)
        {
            if (online)
            {
                // set read only
                (_treeView as TreeTableView).ReadOnly = true;
            }
            else
            {
                (_treeView as TreeTableView).ReadOnly = false;
            }

        }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The tree is refreshed each time the page loads.
            RefreshControl();
        }

        #region IDisposable

        private bool disposed;

        /// <summary>
        /// Dispose the controls in the page.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // A separate flag is kept so the release work below runs at most once.
            if (disposed)
            {
                return;
            }
            if (disposing)
            {
                // The page stops listening for project structure changes here.
                this.ProjectTreeService.ProjectStructureTransactionCompleted -= OnProjectStructureTransactionCompleted;
                _highSpeedIOConfig = null;
                _treeTableModel = null;
                if (_treeView != null)
                {
                   _treeView.Dispose();
                    _treeView = null;
                }

                if (components != null)
                {
                    components.Dispose();
                }
                disposed = true;
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Designer generated code
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel _panel;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._panel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // _panel
            // 
            this._panel.AutoScroll = true;
            this._panel.Location = new System.Drawing.Point(0, 0);
            this._panel.Name = "_panel1";
            this._panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._panel.TabIndex = 0;
            // 
            // IECObjectsPage
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._panel);
            this.Name = "IECObjectsPage";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
