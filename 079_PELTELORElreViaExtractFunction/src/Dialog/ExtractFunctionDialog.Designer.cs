using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ExtractFunction.Dialog
{
    partial class ExtractFunctionDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private Button btnChancel;
        private Button btnOK;
        private TextBox txtNewName;
        private Label lbl_Name;
        private SplitContainer splitTotal;
        private SplitContainer splitCode;
        private ErrorProvider errorProvider;
        private TreeTableView ttv_Parameters;
        private ComboBox combo_OutputParameter;
        private Label label1;
        private Button btn_Reset;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtractFunctionDialog));
            this.splitCode = new System.Windows.Forms.SplitContainer();
            this.btnChancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.txtNewName = new System.Windows.Forms.TextBox();
            this.lbl_Name = new System.Windows.Forms.Label();
            this.splitTotal = new System.Windows.Forms.SplitContainer();
            this.btn_Reset = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.combo_OutputParameter = new System.Windows.Forms.ComboBox();
            this.ttv_Parameters = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitCode)).BeginInit();
            this.splitCode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitTotal)).BeginInit();
            this.splitTotal.Panel1.SuspendLayout();
            this.splitTotal.Panel2.SuspendLayout();
            this.splitTotal.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // splitCode
            // 
            resources.ApplyResources(this.splitCode, "splitCode");
            this.splitCode.Name = "splitCode";
            // 
            // splitCode.Panel2
            // 
            resources.ApplyResources(this.splitCode.Panel2, "splitCode.Panel2");
            // 
            // btnChancel
            // 
            resources.ApplyResources(this.btnChancel, "btnChancel");
            this.btnChancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnChancel.Name = "btnChancel";
            this.btnChancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // txtNewName
            // 
            resources.ApplyResources(this.txtNewName, "txtNewName");
            this.txtNewName.Name = "txtNewName";
            this.txtNewName.TextChanged += new System.EventHandler(this.txtNewName_TextChanged);
            // 
            // lbl_Name
            // 
            resources.ApplyResources(this.lbl_Name, "lbl_Name");
            this.lbl_Name.Name = "lbl_Name";
            // 
            // splitTotal
            // 
            resources.ApplyResources(this.splitTotal, "splitTotal");
            this.splitTotal.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitTotal.Name = "splitTotal";
            // 
            // splitTotal.Panel1
            // 
            this.splitTotal.Panel1.Controls.Add(this.btn_Reset);
            this.splitTotal.Panel1.Controls.Add(this.label1);
            this.splitTotal.Panel1.Controls.Add(this.combo_OutputParameter);
            this.splitTotal.Panel1.Controls.Add(this.ttv_Parameters);
            this.splitTotal.Panel1.Controls.Add(this.txtNewName);
            this.splitTotal.Panel1.Controls.Add(this.lbl_Name);
            // 
            // splitTotal.Panel2
            // 
            this.splitTotal.Panel2.Controls.Add(this.splitCode);
            // 
            // btn_Reset
            // 
            resources.ApplyResources(this.btn_Reset, "btn_Reset");
            this.btn_Reset.Name = "btn_Reset";
            this.btn_Reset.UseVisualStyleBackColor = true;
            this.btn_Reset.Click += new System.EventHandler(this.btn_Reset_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // combo_OutputParameter
            // 
            this.combo_OutputParameter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combo_OutputParameter.FormattingEnabled = true;
            resources.ApplyResources(this.combo_OutputParameter, "combo_OutputParameter");
            this.combo_OutputParameter.Name = "combo_OutputParameter";
            this.combo_OutputParameter.SelectedIndexChanged += new System.EventHandler(this.combo_OutputParameter_SelectedIndexChanged);
            // 
            // ttv_Parameters
            // 
            this.ttv_Parameters.AllowColumnReorder = false;
            resources.ApplyResources(this.ttv_Parameters, "ttv_Parameters");
            this.ttv_Parameters.AutoRestoreSelection = false;
            this.ttv_Parameters.BackColor = System.Drawing.SystemColors.Window;
            this.ttv_Parameters.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ttv_Parameters.DoNotShrinkColumnsAutomatically = false;
            this.ttv_Parameters.ForceFocusOnClick = false;
            this.ttv_Parameters.GridLines = true;
            this.ttv_Parameters.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.ttv_Parameters.HideSelection = false;
            this.ttv_Parameters.ImmediateEdit = true;
            this.ttv_Parameters.Indent = 20;
            this.ttv_Parameters.KeepColumnWidthsAdjusted = false;
            this.ttv_Parameters.Model = null;
            this.ttv_Parameters.MultiSelect = false;
            this.ttv_Parameters.Name = "ttv_Parameters";
            this.ttv_Parameters.NoSearchStrings = false;
            this.ttv_Parameters.OnlyWhenFocused = false;
            this.ttv_Parameters.OpenEditOnDblClk = false;
            this.ttv_Parameters.ReadOnly = false;
            this.ttv_Parameters.Scrollable = true;
            this.ttv_Parameters.ShowLines = true;
            this.ttv_Parameters.ShowPlusMinus = false;
            this.ttv_Parameters.ShowRootLines = false;
            this.ttv_Parameters.ToggleOnDblClk = true;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // ExtractFunctionDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitTotal);
            this.Controls.Add(this.btnChancel);
            this.Controls.Add(this.btnOK);
            this.Name = "ExtractFunctionDialog";
            this.ShowIcon = false;
            ((System.ComponentModel.ISupportInitialize)(this.splitCode)).EndInit();
            this.splitCode.ResumeLayout(false);
            this.splitTotal.Panel1.ResumeLayout(false);
            this.splitTotal.Panel1.PerformLayout();
            this.splitTotal.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitTotal)).EndInit();
            this.splitTotal.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
