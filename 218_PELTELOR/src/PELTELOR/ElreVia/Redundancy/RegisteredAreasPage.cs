/*
 * Provides a redundancy editor page that hosts a tab control with a variables tab and, depending
 * on the redundancy object, an addresses tab. Both child tab controls are built from the same
 * editor frame in the constructor. Reload passes straight through to them, while Save does
 * nothing. TrySelect hands a position to the addresses tab and switches to it when that tab
 * accepts the selection.
 */
using PELTELOR.ElreVia.DeviceEditor;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ComponentModelWin;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.RedundancyObject;
using PELTELOR.ElreVia.ObjectsWin;

namespace PELTELOR.ElreVia.Redundancy
{
    public class RegisteredAreasPage : UserControl, IBaseRedundancyEditor
	{
        private RegisteredVariablesTab _variablesPage;
        private RegisteredAddressesTab _addressesPage;
        private TabPage _variablesTab;
        private TabPage _addressesTab;
        private System.ComponentModel.IContainer components;
        private TabControl _tabControl;

        public RegisteredAreasPage(IRedundancyEditorFrame editorFrame)
        {
            InitializeComponent();

            _variablesPage = new RegisteredVariablesTab(editorFrame);
            _variablesPage.Dock = DockStyle.Fill;
            _addressesPage = new RegisteredAddressesTab(editorFrame);
            _addressesPage.Dock = DockStyle.Fill;

            _variablesTab = new TabPage(Properties.Resources.VariablesTabName);
            _variablesTab.Controls.Add(_variablesPage);
            _tabControl.TabPages.Add(_variablesTab);
            // The addresses tab is added only when the redundancy object reports LocatedHidden as
            // false. The addresses page itself is created either way, so _addressesPage is never
            // null after construction.
            if (!editorFrame.GetRedundancyObject(false).LocatedHidden)
            {
                _addressesTab = new TabPage(Properties.Resources.AddressesTabName);
                _addressesTab.Controls.Add(_addressesPage);
                _tabControl.TabPages.Add(_addressesTab);
            }
        }

        #region IRedundancyEditorPage Members

        public string PageIdentifier
        {
            get { return "RegisteredAreasPage"; }
        }

        public bool HasOnlineMode
        {
            get { return false; }
        }

        public string PageName
        {
            get { return Properties.Resources.RegisterAreasPageName; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        #endregion

        #region IRedundancyEditorPage Members


        /// <summary>
        /// Exposes this control as the single page, returned in a new one-element array on each
        /// read.
        /// </summary>
        public IRedundancyEditorPage[] Pages
        {
            get { return new IRedundancyEditorPage[] { this }; }
        }
        #endregion

        /// <summary>
        /// Both child pages reload, including the addresses page when its tab was not added.
        /// </summary>
        public void Reload()
        {
            _variablesPage.Reload();
            _addressesPage.Reload();
        }
        /// <summary>
        /// Nothing is written here, whatever bCommit is, and the child tabs are not asked to save.
        /// </summary>
        public void Save(bool bCommit)
        {
        }

        /// <summary>
        /// The arguments go unchanged to the addresses page. On success that tab is brought to the
        /// front; on failure the current tab stays selected.
        /// </summary>
        internal bool TrySelect(long lPosition, int nOffset, int nLength)
        {
            if (_addressesPage.TrySelect(lPosition, nOffset, nLength))
            {
                _tabControl.SelectedTab = _addressesTab;
                return true;
            }

            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegisteredAreasPage));
            _tabControl = new TabControl();
            this.SuspendLayout();
            _tabControl.AllowDrop = true;
            resources.ApplyResources(_tabControl, "_tabControl");
            _tabControl.Name = "_tabControl";
            _tabControl.SelectedIndex = 0;
            this.AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(_tabControl);
            this.Name = "RegisteredAreasPage";
            this.ResumeLayout(false);
        }
    }
}
