/*
 * Wraps the main configuration control uiMainKonfiguration and a status line as the device
 * editor's configuration page. It attaches a context menu with reset, import, export and
 * code-generation items to that control's tree view. The menu items are public, and no click
 * handlers are attached in this class. Their texts come from resources during construction and are
 * replaced by SetLanguage. Setting IsOnline writes a shared flag in CGlobal and disables the menu
 * while online.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;
using Util = PELTELOR.ElreVia.Core.Util;
using DevObj = PELTELOR.ElreVia.DeviceObject;
using DevEd = PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms;

namespace PELTELOR.ElreVia.IEC61850Editor
{
    [AssociatedOnlineHelpTopic("elrevia_IEC_61850_server.chm::/IEC_61850_editor_configuration.htm")]
    public class uiTabMain : UserControl, IEditorPage, IEditorPageAppearance, PELTELOR.ElreVia.IEC61850Editor.ElreVia.CObjHelper.IEditorPageAppearance3
    {
        /// <summary>
        /// Created in InitializeComponent and passed to the ContextMenuStrip constructor, so
        /// Dispose releases the menu through it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        public uiStatusLine uiStatus;
        private System.Windows.Forms.ContextMenuStrip cMenuStrip;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        public System.Windows.Forms.ToolStripMenuItem miReset;
        public System.Windows.Forms.ToolStripMenuItem miImport;
        public System.Windows.Forms.ToolStripMenuItem miExport;
        public System.Windows.Forms.ToolStripMenuItem miCodeGen;
        public IEC60870_Stack.Forms.uiTabMain uiMainKonfiguration;

        public uiTabMain()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which creates both the menu and the tree view;
            // afterwards a right-click on the tree view opens this menu.
            uiMainKonfiguration.tvAuswahlTreeView.ContextMenuStrip = cMenuStrip;
        }

        #region IEditorPage implementation
        public Control Control
        {
            get { return this; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            // Localized text, while PageIdentifier stays the literal "Configuration" in every
            // language.
            get { return Strings.UiTabMainPageName; }
        }
        public string PageIdentifier
        {
            get { return "Configuration"; }
        }
        #endregion

        #region Multilanguages
        public void SetLanguage()
        {
            // Each text is looked up by key in CXMLPrgDescription, overwriting what
            // InitializeComponent applied from resources.
            miReset.Text = CXMLPrgDescription.GetElementText("MenuItem1_Reset");
            miImport.Text = CXMLPrgDescription.GetElementText("MenuItem1_Oeffnen");
            miExport.Text = CXMLPrgDescription.GetElementText("MenuItem1_Speichern");
            miCodeGen.Text = CXMLPrgDescription.GetElementText("MenuItem1_GenerateCode");
        }
        #endregion

        #region Edit page appearance


        public bool IsOnline
        {
            set
            {
                // Written to a static flag through the class name, not to page state, so every
                // reader of CGlobal.gxElreviaOnline sees the change.
                CGlobal.gxElreviaOnline = value;
                // While online the whole menu is disabled, so none of its items can be chosen;
                // assigning false enables it again.
                cMenuStrip.Enabled = !CGlobal.gxElreviaOnline;

            }
        }

        public System.Collections.Generic.IList<System.Windows.Forms.Control> OnlineModeExcludeList
        {
            get
            {
                // Built anew on each read and containing only the configuration tree view
                // tvAuswahlTreeView.
                List<Control> _xOnlineExcludeList = new List<Control>();
                _xOnlineExcludeList.Add(this.uiMainKonfiguration.tvAuswahlTreeView);
                return _xOnlineExcludeList;
            }
        }

        public bool HasOnlineMode
        {
            // Reports false even though IsOnline changes the menu and the global flag.
            get { return false; }
        }
        #endregion

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(uiTabMain));
            this.cMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miReset = new System.Windows.Forms.ToolStripMenuItem();
            this.miImport = new System.Windows.Forms.ToolStripMenuItem();
            this.miExport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.miCodeGen = new System.Windows.Forms.ToolStripMenuItem();
            this.uiStatus = new uiStatusLine();
            this.uiMainKonfiguration = new IEC60870_Stack.Forms.uiTabMain();
            this.cMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // cMenuStrip
            // 
            this.cMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miReset,
            this.miImport,
            this.miExport,
            this.toolStripSeparator1,
            this.miCodeGen});
            this.cMenuStrip.Name = "cMenuStrip";
            resources.ApplyResources(this.cMenuStrip, "cMenuStrip");
            // 
            // miReset
            // 
            this.miReset.Name = "miReset";
            resources.ApplyResources(this.miReset, "miReset");
            // 
            // miImport
            // 
            this.miImport.Name = "miImport";
            resources.ApplyResources(this.miImport, "miImport");
            // 
            // miExport
            // 
            this.miExport.Name = "miExport";
            resources.ApplyResources(this.miExport, "miExport");
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // miCodeGen
            // 
            this.miCodeGen.Name = "miCodeGen";
            resources.ApplyResources(this.miCodeGen, "miCodeGen");
            // 
            // uiStatus
            // 
            resources.ApplyResources(this.uiStatus, "uiStatus");
            this.uiStatus.Name = "uiStatus";
            // 
            // uiMainKonfiguration
            // 
            this.uiMainKonfiguration.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.uiMainKonfiguration, "uiMainKonfiguration");
            this.uiMainKonfiguration.Name = "uiMainKonfiguration";
            // 
            // uiTabMain
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uiMainKonfiguration);
            this.Controls.Add(this.uiStatus);
            this.Name = "uiTabMain";
            this.cMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
