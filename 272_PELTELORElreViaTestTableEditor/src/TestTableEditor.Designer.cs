namespace PELTELOR.ElreVia.TestTableEditor
{
    partial class TestTableEditor
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TestTableEditor));
            this._tabControl = new System.Windows.Forms.TabControl();
            this._tabularEditorTabPage = new System.Windows.Forms.TabPage();
            this._tableView = new PELTELOR.ElreVia.TestTableEditor.TableView.TestTableTableView();
            this._xmlViewTabPage = new System.Windows.Forms.TabPage();
            this._xmlView = new PELTELOR.ElreVia.TestTableEditor.TestTableXmlView();
            this._testInformationTabPage = new System.Windows.Forms.TabPage();
            this._testTableInformationControl = new PELTELOR.ElreVia.TestTableEditor.TestTableInformationControl();
            this._tabControl.SuspendLayout();
            this._tabularEditorTabPage.SuspendLayout();
            this._xmlViewTabPage.SuspendLayout();
            this._testInformationTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tabControl
            // 
            this._tabControl.Controls.Add(this._testInformationTabPage);
            this._tabControl.Controls.Add(this._tabularEditorTabPage);
            this._tabControl.Controls.Add(this._xmlViewTabPage);
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.HotTrack = true;
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            // 
            // _tabularEditorTabPage
            // 
            this._tabularEditorTabPage.Controls.Add(this._tableView);
            resources.ApplyResources(this._tabularEditorTabPage, "_tabularEditorTabPage");
            this._tabularEditorTabPage.Name = "_tabularEditorTabPage";
            this._tabularEditorTabPage.UseVisualStyleBackColor = true;
            // 
            // _tableView
            // 
            resources.ApplyResources(this._tableView, "_tableView");
            this._tableView.Name = "_tableView";
            // 
            // _xmlViewTabPage
            // 
            this._xmlViewTabPage.Controls.Add(this._xmlView);
            resources.ApplyResources(this._xmlViewTabPage, "_xmlViewTabPage");
            this._xmlViewTabPage.Name = "_xmlViewTabPage";
            this._xmlViewTabPage.UseVisualStyleBackColor = true;
            // 
            // _xmlView
            // 
            resources.ApplyResources(this._xmlView, "_xmlView");
            this._xmlView.Name = "_xmlView";
            // 
            // _testInformationTabPage
            // 
            this._testInformationTabPage.Controls.Add(this._testTableInformationControl);
            resources.ApplyResources(this._testInformationTabPage, "_testInformationTabPage");
            this._testInformationTabPage.Name = "_testInformationTabPage";
            this._testInformationTabPage.UseVisualStyleBackColor = true;
            // 
            // _testTableInformationControl
            // 
            resources.ApplyResources(this._testTableInformationControl, "_testTableInformationControl");
            this._testTableInformationControl.Name = "_testTableInformationControl";
            // 
            // TestTableEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tabControl);
            this.Name = "TestTableEditor";
            this._tabControl.ResumeLayout(false);
            this._tabularEditorTabPage.ResumeLayout(false);
            this._xmlViewTabPage.ResumeLayout(false);
            this._testInformationTabPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.TabPage _tabularEditorTabPage;
        private System.Windows.Forms.TabPage _xmlViewTabPage;
        private TestTableXmlView _xmlView;
        private System.Windows.Forms.TabPage _testInformationTabPage;
        private TestTableInformationControl _testTableInformationControl;
        private PELTELOR.ElreVia.TestTableEditor.TableView.TestTableTableView _tableView;
    }
}
