using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TestDriverObjects.ConfigPages
{
    partial class ChangePOUPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangePOUPage));
            this._mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._selectObjectLabel = new System.Windows.Forms.Label();
            this._editorLabel = new System.Windows.Forms.Label();
            this._editorPanel = new System.Windows.Forms.Panel();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._mainTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _mainTableLayoutPanel
            // 
            resources.ApplyResources(this._mainTableLayoutPanel, "_mainTableLayoutPanel");
            this._mainTableLayoutPanel.Controls.Add(this._selectObjectLabel, 0, 0);
            this._mainTableLayoutPanel.Controls.Add(this._editorLabel, 0, 1);
            this._mainTableLayoutPanel.Controls.Add(this._editorPanel, 0, 2);
            this._mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
            // 
            // _selectObjectLabel
            // 
            resources.ApplyResources(this._selectObjectLabel, "_selectObjectLabel");
            this._selectObjectLabel.Name = "_selectObjectLabel";
            // 
            // _editorLabel
            // 
            resources.ApplyResources(this._editorLabel, "_editorLabel");
            this._mainTableLayoutPanel.SetColumnSpan(this._editorLabel, 2);
            this._editorLabel.Name = "_editorLabel";
            // 
            // _editorPanel
            // 
            this._mainTableLayoutPanel.SetColumnSpan(this._editorPanel, 2);
            resources.ApplyResources(this._editorPanel, "_editorPanel");
            this._editorPanel.Name = "_editorPanel";
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.AlwaysBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // ChangePOUPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._mainTableLayoutPanel);
            this.Name = "ChangePOUPage";
            this._mainTableLayoutPanel.ResumeLayout(false);
            this._mainTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        private TableLayoutPanel _mainTableLayoutPanel;
        private Label _editorLabel;
        private Panel _editorPanel;
        private Label _selectObjectLabel;
        private ErrorProvider _errorProvider;
    }
}
