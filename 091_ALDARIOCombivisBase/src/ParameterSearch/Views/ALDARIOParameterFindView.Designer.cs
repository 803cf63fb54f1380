namespace ALDARIO.Combivis.Base.ParameterSearch.Views
{
    partial class ALDARIOParameterFindView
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ALDARIOParameterFindView));
            this.tableLayoutPanelInputFields = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanelOptions = new System.Windows.Forms.FlowLayoutPanel();
            this.checkBoxMatchCase = new System.Windows.Forms.CheckBox();
            this.checkBoxMatchWholeWord = new System.Windows.Forms.CheckBox();
            this.checkBoxSearchUp = new System.Windows.Forms.CheckBox();
            this.checkBoxWrapAround = new System.Windows.Forms.CheckBox();
            this.buttonFindAll = new System.Windows.Forms.Button();
            this.buttonFindNext = new System.Windows.Forms.Button();
            this.labelSearchTerm = new System.Windows.Forms.Label();
            this.labelSearchField = new System.Windows.Forms.Label();
            this.labelSearchRange = new System.Windows.Forms.Label();
            this.comboBoxSearchTerms = new System.Windows.Forms.ComboBox();
            this.comboBoxSearchFields = new System.Windows.Forms.ComboBox();
            this.panelOptions = new System.Windows.Forms.Panel();
            this.infoFieldOptions = new ALDARIO.Combivis.Controls.Others.InfoField();
            this.labelOptions = new System.Windows.Forms.Label();
            this.panelAbort = new System.Windows.Forms.Panel();
            this.buttonAbort = new System.Windows.Forms.Button();
            this.circularProgressIndicatorSearchRunning = new ALDARIO.Combivis.Controls.CircularProgressIndicator();
            this.comboBoxRanges = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanelInputFields.SuspendLayout();
            this.flowLayoutPanelOptions.SuspendLayout();
            this.panelOptions.SuspendLayout();
            this.panelAbort.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelInputFields
            // 
            resources.ApplyResources(this.tableLayoutPanelInputFields, "tableLayoutPanelInputFields");
            this.tableLayoutPanelInputFields.Controls.Add(this.flowLayoutPanelOptions, 1, 3);
            this.tableLayoutPanelInputFields.Controls.Add(this.buttonFindAll, 2, 1);
            this.tableLayoutPanelInputFields.Controls.Add(this.buttonFindNext, 2, 0);
            this.tableLayoutPanelInputFields.Controls.Add(this.labelSearchTerm, 0, 0);
            this.tableLayoutPanelInputFields.Controls.Add(this.labelSearchField, 0, 1);
            this.tableLayoutPanelInputFields.Controls.Add(this.labelSearchRange, 0, 2);
            this.tableLayoutPanelInputFields.Controls.Add(this.comboBoxSearchTerms, 1, 0);
            this.tableLayoutPanelInputFields.Controls.Add(this.comboBoxSearchFields, 1, 1);
            this.tableLayoutPanelInputFields.Controls.Add(this.panelOptions, 0, 3);
            this.tableLayoutPanelInputFields.Controls.Add(this.panelAbort, 2, 2);
            this.tableLayoutPanelInputFields.Controls.Add(this.comboBoxRanges, 1, 2);
            this.tableLayoutPanelInputFields.Name = "tableLayoutPanelInputFields";
            // 
            // flowLayoutPanelOptions
            // 
            resources.ApplyResources(this.flowLayoutPanelOptions, "flowLayoutPanelOptions");
            this.tableLayoutPanelInputFields.SetColumnSpan(this.flowLayoutPanelOptions, 2);
            this.flowLayoutPanelOptions.Controls.Add(this.checkBoxMatchCase);
            this.flowLayoutPanelOptions.Controls.Add(this.checkBoxMatchWholeWord);
            this.flowLayoutPanelOptions.Controls.Add(this.checkBoxSearchUp);
            this.flowLayoutPanelOptions.Controls.Add(this.checkBoxWrapAround);
            this.flowLayoutPanelOptions.Name = "flowLayoutPanelOptions";
            // 
            // checkBoxMatchCase
            // 
            resources.ApplyResources(this.checkBoxMatchCase, "checkBoxMatchCase");
            this.checkBoxMatchCase.Name = "checkBoxMatchCase";
            this.checkBoxMatchCase.UseVisualStyleBackColor = true;
            this.checkBoxMatchCase.CheckedChanged += new System.EventHandler(this.checkBoxSearchOptions_CheckedChanged);
            // 
            // checkBoxMatchWholeWord
            // 
            resources.ApplyResources(this.checkBoxMatchWholeWord, "checkBoxMatchWholeWord");
            this.checkBoxMatchWholeWord.Name = "checkBoxMatchWholeWord";
            this.checkBoxMatchWholeWord.UseVisualStyleBackColor = true;
            this.checkBoxMatchWholeWord.CheckedChanged += new System.EventHandler(this.checkBoxSearchOptions_CheckedChanged);
            // 
            // checkBoxSearchUp
            // 
            resources.ApplyResources(this.checkBoxSearchUp, "checkBoxSearchUp");
            this.checkBoxSearchUp.Name = "checkBoxSearchUp";
            this.checkBoxSearchUp.UseVisualStyleBackColor = true;
            this.checkBoxSearchUp.CheckedChanged += new System.EventHandler(this.checkBoxSearchOptions_CheckedChanged);
            // 
            // checkBoxWrapAround
            // 
            resources.ApplyResources(this.checkBoxWrapAround, "checkBoxWrapAround");
            this.checkBoxWrapAround.Name = "checkBoxWrapAround";
            this.checkBoxWrapAround.UseVisualStyleBackColor = true;
            this.checkBoxWrapAround.CheckedChanged += new System.EventHandler(this.checkBoxSearchOptions_CheckedChanged);
            // 
            // buttonFindAll
            // 
            resources.ApplyResources(this.buttonFindAll, "buttonFindAll");
            this.buttonFindAll.Name = "buttonFindAll";
            this.buttonFindAll.UseVisualStyleBackColor = true;
            this.buttonFindAll.Click += new System.EventHandler(this.buttonFindAll_Click);
            // 
            // buttonFindNext
            // 
            resources.ApplyResources(this.buttonFindNext, "buttonFindNext");
            this.buttonFindNext.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonFindNext.Name = "buttonFindNext";
            this.buttonFindNext.UseVisualStyleBackColor = true;
            this.buttonFindNext.Click += new System.EventHandler(this.buttonFindNext_Click);
            // 
            // labelSearchTerm
            // 
            resources.ApplyResources(this.labelSearchTerm, "labelSearchTerm");
            this.labelSearchTerm.Name = "labelSearchTerm";
            // 
            // labelSearchField
            // 
            resources.ApplyResources(this.labelSearchField, "labelSearchField");
            this.labelSearchField.Name = "labelSearchField";
            // 
            // labelSearchRange
            // 
            resources.ApplyResources(this.labelSearchRange, "labelSearchRange");
            this.labelSearchRange.Name = "labelSearchRange";
            // 
            // comboBoxSearchTerms
            // 
            resources.ApplyResources(this.comboBoxSearchTerms, "comboBoxSearchTerms");
            this.comboBoxSearchTerms.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxSearchTerms.FormattingEnabled = true;
            this.comboBoxSearchTerms.Name = "comboBoxSearchTerms";
            this.comboBoxSearchTerms.Enter += new System.EventHandler(this.comboBoxSearchTerms_Enter);
            this.comboBoxSearchTerms.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxSearchTerms_KeyDown);
            this.comboBoxSearchTerms.Leave += new System.EventHandler(this.comboBoxSearchTerms_Leave);
            // 
            // comboBoxSearchFields
            // 
            resources.ApplyResources(this.comboBoxSearchFields, "comboBoxSearchFields");
            this.comboBoxSearchFields.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSearchFields.FormattingEnabled = true;
            this.comboBoxSearchFields.Items.AddRange(new object[] {
            resources.GetString("comboBoxSearchFields.Items"),
            resources.GetString("comboBoxSearchFields.Items1"),
            resources.GetString("comboBoxSearchFields.Items2")});
            this.comboBoxSearchFields.Name = "comboBoxSearchFields";
            this.comboBoxSearchFields.SelectedIndexChanged += new System.EventHandler(this.comboBoxSearchFields_SelectedIndexChanged);
            // 
            // panelOptions
            // 
            this.panelOptions.Controls.Add(this.infoFieldOptions);
            this.panelOptions.Controls.Add(this.labelOptions);
            resources.ApplyResources(this.panelOptions, "panelOptions");
            this.panelOptions.Name = "panelOptions";
            // 
            // infoFieldOptions
            // 
            resources.ApplyResources(this.infoFieldOptions, "infoFieldOptions");
            this.infoFieldOptions.Cursor = System.Windows.Forms.Cursors.Hand;
            this.infoFieldOptions.Name = "infoFieldOptions";
            this.infoFieldOptions.ToolTipIcon = System.Windows.Forms.ToolTipIcon.None;
            // 
            // labelOptions
            // 
            resources.ApplyResources(this.labelOptions, "labelOptions");
            this.labelOptions.Name = "labelOptions";
            // 
            // panelAbort
            // 
            resources.ApplyResources(this.panelAbort, "panelAbort");
            this.panelAbort.Controls.Add(this.buttonAbort);
            this.panelAbort.Controls.Add(this.circularProgressIndicatorSearchRunning);
            this.panelAbort.Name = "panelAbort";
            // 
            // buttonAbort
            // 
            this.buttonAbort.Image = global::ALDARIO.Combivis.Base.Properties.Resources.cancel;
            resources.ApplyResources(this.buttonAbort, "buttonAbort");
            this.buttonAbort.Name = "buttonAbort";
            this.buttonAbort.UseVisualStyleBackColor = true;
            this.buttonAbort.Click += new System.EventHandler(this.buttonAbort_Click);
            // 
            // circularProgressIndicatorSearchRunning
            // 
            resources.ApplyResources(this.circularProgressIndicatorSearchRunning, "circularProgressIndicatorSearchRunning");
            this.circularProgressIndicatorSearchRunning.CircleColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(192)))));
            this.circularProgressIndicatorSearchRunning.Name = "circularProgressIndicatorSearchRunning";
            this.circularProgressIndicatorSearchRunning.NumberOfCircles = 15;
            this.circularProgressIndicatorSearchRunning.NumberOfVisibleCircles = 14;
            this.circularProgressIndicatorSearchRunning.Percentage = 0F;
            // 
            // comboBoxRanges
            // 
            resources.ApplyResources(this.comboBoxRanges, "comboBoxRanges");
            this.comboBoxRanges.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRanges.FormattingEnabled = true;
            this.comboBoxRanges.Items.AddRange(new object[] {
            resources.GetString("comboBoxRanges.Items"),
            resources.GetString("comboBoxRanges.Items1")});
            this.comboBoxRanges.Name = "comboBoxRanges";
            this.comboBoxRanges.SelectedIndexChanged += new System.EventHandler(this.comboBoxRanges_SelectedIndexChanged);
            // 
            // ALDARIOParameterFindView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.tableLayoutPanelInputFields);
            this.Name = "ALDARIOParameterFindView";
            this.Load += new System.EventHandler(this.ALDARIOParameterFindView_Load);
            this.tableLayoutPanelInputFields.ResumeLayout(false);
            this.tableLayoutPanelInputFields.PerformLayout();
            this.flowLayoutPanelOptions.ResumeLayout(false);
            this.panelOptions.ResumeLayout(false);
            this.panelOptions.PerformLayout();
            this.panelAbort.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelInputFields;
        private System.Windows.Forms.Label labelSearchRange;
        private System.Windows.Forms.Label labelSearchField;
        private System.Windows.Forms.ComboBox comboBoxRanges;
        private System.Windows.Forms.Label labelSearchTerm;
        private System.Windows.Forms.ComboBox comboBoxSearchTerms;
        private System.Windows.Forms.ComboBox comboBoxSearchFields;
        private System.Windows.Forms.CheckBox checkBoxMatchCase;
        private System.Windows.Forms.CheckBox checkBoxMatchWholeWord;
        private System.Windows.Forms.CheckBox checkBoxSearchUp;
        private System.Windows.Forms.CheckBox checkBoxWrapAround;
        private System.Windows.Forms.Button buttonFindNext;
        private System.Windows.Forms.Button buttonFindAll;
        private System.Windows.Forms.Panel panelAbort;
        private System.Windows.Forms.Button buttonAbort;
        private ALDARIO.Combivis.Controls.CircularProgressIndicator circularProgressIndicatorSearchRunning;
        private System.Windows.Forms.Panel panelOptions;
        private System.Windows.Forms.Label labelOptions;
        private ALDARIO.Combivis.Controls.Others.InfoField infoFieldOptions;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelOptions;
    }
}
