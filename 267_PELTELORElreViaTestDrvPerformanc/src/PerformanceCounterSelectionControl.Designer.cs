using System.Windows.Forms;
namespace PELTELOR.ElreVia.TestDrvPerformance
{
    partial class PerformanceCounterSelectionControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ComboBox _categoryComboBox;
        private ComboBox _counterComboBox;
        private TextBox _typeTextBox;
        private TextBox _descriptionTextBox;
        private TableLayoutPanel _tableLayoutPanel;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PerformanceCounterSelectionControl));
            this._categoryComboBox = new System.Windows.Forms.ComboBox();
            this._counterComboBox = new System.Windows.Forms.ComboBox();
            this._typeTextBox = new System.Windows.Forms.TextBox();
            this._descriptionTextBox = new System.Windows.Forms.TextBox();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
            this._tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // _categoryComboBox
            // 
            resources.ApplyResources(this._categoryComboBox, "_categoryComboBox");
            this._categoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._categoryComboBox.FormattingEnabled = true;
            this._categoryComboBox.Name = "_categoryComboBox";
            this._categoryComboBox.Sorted = true;
            this._categoryComboBox.SelectedIndexChanged += new System.EventHandler(this._categoryComboBox_SelectedIndexChanged);
            // 
            // _counterComboBox
            // 
            resources.ApplyResources(this._counterComboBox, "_counterComboBox");
            this._counterComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._counterComboBox.FormattingEnabled = true;
            this._counterComboBox.Name = "_counterComboBox";
            this._counterComboBox.Sorted = true;
            this._counterComboBox.SelectedIndexChanged += new System.EventHandler(this._counterComboBox_SelectedIndexChanged);
            // 
            // _typeTextBox
            // 
            resources.ApplyResources(this._typeTextBox, "_typeTextBox");
            this._typeTextBox.Name = "_typeTextBox";
            this._typeTextBox.ReadOnly = true;
            // 
            // _descriptionTextBox
            // 
            resources.ApplyResources(this._descriptionTextBox, "_descriptionTextBox");
            this._descriptionTextBox.Name = "_descriptionTextBox";
            this._descriptionTextBox.ReadOnly = true;
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(label1, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._descriptionTextBox, 1, 3);
            this._tableLayoutPanel.Controls.Add(label4, 0, 3);
            this._tableLayoutPanel.Controls.Add(this._categoryComboBox, 1, 0);
            this._tableLayoutPanel.Controls.Add(label2, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._typeTextBox, 1, 2);
            this._tableLayoutPanel.Controls.Add(label3, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._counterComboBox, 1, 1);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // PerformanceCounterSelectionControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._tableLayoutPanel);
            resources.ApplyResources(this, "$this");
            this.Name = "PerformanceCounterSelectionControl";
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
