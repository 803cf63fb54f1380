using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Redundancy.VisuRedundancy
{
    partial class ViewCertificates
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

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewCertificates));
            this._btnCancel = new System.Windows.Forms.Button();
            this._dataGridView1 = new System.Windows.Forms.DataGridView();
            this.label1 = new System.Windows.Forms.Label();
            this._chkOnlyRedund1 = new System.Windows.Forms.CheckBox();
            this._chkOnlyRedund2 = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this._dataGridView2 = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this._dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dataGridView2)).BeginInit();
            this.SuspendLayout();
            // 
            // _btnCancel
            // 
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            // 
            // _dataGridView1
            // 
            resources.ApplyResources(this._dataGridView1, "_dataGridView1");
            this._dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this._dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._dataGridView1.MultiSelect = false;
            this._dataGridView1.Name = "_dataGridView1";
            this._dataGridView1.ReadOnly = true;
            this._dataGridView1.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this._dataGridView1_CellPainting);
            this._dataGridView1.SelectionChanged += new System.EventHandler(this._dataGridView1_SelectionChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _chkOnlyRedund1
            // 
            resources.ApplyResources(this._chkOnlyRedund1, "_chkOnlyRedund1");
            this._chkOnlyRedund1.Checked = true;
            this._chkOnlyRedund1.CheckState = System.Windows.Forms.CheckState.Checked;
            this._chkOnlyRedund1.Name = "_chkOnlyRedund1";
            this._chkOnlyRedund1.UseVisualStyleBackColor = true;
            this._chkOnlyRedund1.CheckedChanged += new System.EventHandler(this._chkOnlyRedund1_CheckedChanged);
            // 
            // _chkOnlyRedund2
            // 
            resources.ApplyResources(this._chkOnlyRedund2, "_chkOnlyRedund2");
            this._chkOnlyRedund2.Checked = true;
            this._chkOnlyRedund2.CheckState = System.Windows.Forms.CheckState.Checked;
            this._chkOnlyRedund2.Name = "_chkOnlyRedund2";
            this._chkOnlyRedund2.UseVisualStyleBackColor = true;
            this._chkOnlyRedund2.CheckedChanged += new System.EventHandler(this._chkOnlyRedund2_CheckedChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _dataGridView2
            // 
            resources.ApplyResources(this._dataGridView2, "_dataGridView2");
            this._dataGridView2.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this._dataGridView2.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._dataGridView2.MultiSelect = false;
            this._dataGridView2.Name = "_dataGridView2";
            this._dataGridView2.ReadOnly = true;
            this._dataGridView2.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this._dataGridView2_CellPainting);
            this._dataGridView2.SelectionChanged += new System.EventHandler(this._dataGridView2_SelectionChanged);
            // 
            // ViewCertificates
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._chkOnlyRedund2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._dataGridView2);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._chkOnlyRedund1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._dataGridView1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ViewCertificates";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ViewCertificates_FormClosing);
            this.Shown += new System.EventHandler(this.ViewCertificates_Shown);
            ((System.ComponentModel.ISupportInitialize)(this._dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dataGridView2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.DataGridView _dataGridView1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox _chkOnlyRedund1;
        private System.Windows.Forms.CheckBox _chkOnlyRedund2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DataGridView _dataGridView2;
    }
}
