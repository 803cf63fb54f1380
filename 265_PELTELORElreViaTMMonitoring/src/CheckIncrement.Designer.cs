namespace PELTELOR.ElreVia.TMMonitoring
{
    partial class CheckIncrement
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
            if (disposing && components != null)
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
            this._countLoopsNumeric = new System.Windows.Forms.NumericUpDown();
            this._countLoopsLabel = new System.Windows.Forms.Label();
            this._variableTextBox = new System.Windows.Forms.TextBox();
            this._varibaleLabel = new System.Windows.Forms.Label();
            this._millisecondsNumeric = new System.Windows.Forms.NumericUpDown();
            this._millisecondsLabel = new System.Windows.Forms.Label();
            this._incrementByNumeric = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this._overFlowGroupBox = new System.Windows.Forms.GroupBox();
            this._setRangeFromTypeCollection = new System.Windows.Forms.ComboBox();
            this._upperBoundNumeric = new System.Windows.Forms.NumericUpDown();
            this._upperBoundLabel = new System.Windows.Forms.Label();
            this._lowerBoundLabel = new System.Windows.Forms.Label();
            this._lowerBoundNumeric = new System.Windows.Forms.NumericUpDown();
            this._enableWrappingCheckBox = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._countLoopsNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._millisecondsNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._incrementByNumeric)).BeginInit();
            this._overFlowGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._upperBoundNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._lowerBoundNumeric)).BeginInit();
            this.SuspendLayout();
            // 
            // _countLoopsNumeric
            // 
            this._countLoopsNumeric.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._countLoopsNumeric.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this._countLoopsNumeric.Location = new System.Drawing.Point(174, 38);
            this._countLoopsNumeric.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this._countLoopsNumeric.Name = "_countLoopsNumeric";
            this._countLoopsNumeric.Size = new System.Drawing.Size(105, 20);
            this._countLoopsNumeric.TabIndex = 1;
            // 
            // _countLoopsLabel
            // 
            this._countLoopsLabel.AutoSize = true;
            this._countLoopsLabel.Location = new System.Drawing.Point(15, 41);
            this._countLoopsLabel.Name = "_countLoopsLabel";
            this._countLoopsLabel.Size = new System.Drawing.Size(63, 13);
            this._countLoopsLabel.TabIndex = 2;
            this._countLoopsLabel.Text = "Count loops";
            // 
            // _variableTextBox
            // 
            this._variableTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._variableTextBox.Location = new System.Drawing.Point(174, 12);
            this._variableTextBox.Name = "_variableTextBox";
            this._variableTextBox.Size = new System.Drawing.Size(105, 20);
            this._variableTextBox.TabIndex = 0;
            this._variableTextBox.TextChanged += new System.EventHandler(this._variableTextBox_TextChanged);
            // 
            // _varibaleLabel
            // 
            this._varibaleLabel.AutoSize = true;
            this._varibaleLabel.Location = new System.Drawing.Point(15, 15);
            this._varibaleLabel.Name = "_varibaleLabel";
            this._varibaleLabel.Size = new System.Drawing.Size(45, 13);
            this._varibaleLabel.TabIndex = 0;
            this._varibaleLabel.Text = "Variable";
            // 
            // _millisecondsNumeric
            // 
            this._millisecondsNumeric.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._millisecondsNumeric.Increment = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this._millisecondsNumeric.Location = new System.Drawing.Point(174, 64);
            this._millisecondsNumeric.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this._millisecondsNumeric.Name = "_millisecondsNumeric";
            this._millisecondsNumeric.Size = new System.Drawing.Size(105, 20);
            this._millisecondsNumeric.TabIndex = 2;
            // 
            // _millisecondsLabel
            // 
            this._millisecondsLabel.AutoSize = true;
            this._millisecondsLabel.Location = new System.Drawing.Point(15, 67);
            this._millisecondsLabel.Name = "_millisecondsLabel";
            this._millisecondsLabel.Size = new System.Drawing.Size(56, 13);
            this._millisecondsLabel.TabIndex = 4;
            this._millisecondsLabel.Text = "Delay [ms]";
            // 
            // _incrementByNumeric
            // 
            this._incrementByNumeric.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._incrementByNumeric.Location = new System.Drawing.Point(174, 91);
            this._incrementByNumeric.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this._incrementByNumeric.Minimum = new decimal(new int[] {
            -2147483648,
            0,
            0,
            -2147483648});
            this._incrementByNumeric.Name = "_incrementByNumeric";
            this._incrementByNumeric.Size = new System.Drawing.Size(105, 20);
            this._incrementByNumeric.TabIndex = 7;
            this._incrementByNumeric.ValueChanged += new System.EventHandler(this._incrementByTextBox_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 91);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "Increment by";
            // 
            // _overFlowGroupBox
            // 
            this._overFlowGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._overFlowGroupBox.Controls.Add(this._setRangeFromTypeCollection);
            this._overFlowGroupBox.Controls.Add(this._upperBoundNumeric);
            this._overFlowGroupBox.Controls.Add(this._upperBoundLabel);
            this._overFlowGroupBox.Controls.Add(this._lowerBoundLabel);
            this._overFlowGroupBox.Controls.Add(this._lowerBoundNumeric);
            this._overFlowGroupBox.Controls.Add(this._enableWrappingCheckBox);
            this._overFlowGroupBox.Location = new System.Drawing.Point(3, 117);
            this._overFlowGroupBox.Name = "_overFlowGroupBox";
            this._overFlowGroupBox.Size = new System.Drawing.Size(286, 99);
            this._overFlowGroupBox.TabIndex = 9;
            this._overFlowGroupBox.TabStop = false;
            this._overFlowGroupBox.Text = "Overflow settings";
            // 
            // _setRangeFromTypeCollection
            // 
            this._setRangeFromTypeCollection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._setRangeFromTypeCollection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._setRangeFromTypeCollection.Items.AddRange(new object[] {
            "custom"});
            this._setRangeFromTypeCollection.Location = new System.Drawing.Point(171, 17);
            this._setRangeFromTypeCollection.Name = "_setRangeFromTypeCollection";
            this._setRangeFromTypeCollection.Size = new System.Drawing.Size(107, 21);
            this._setRangeFromTypeCollection.TabIndex = 6;
            this._setRangeFromTypeCollection.SelectedIndexChanged += new System.EventHandler(this._setRangeFromTypeCollection_SelectedIndexChanged);
            // 
            // _upperBoundNumeric
            // 
            this._upperBoundNumeric.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._upperBoundNumeric.Location = new System.Drawing.Point(171, 70);
            this._upperBoundNumeric.Maximum = new decimal(new int[] {
            -1,
            -1,
            0,
            0});
            this._upperBoundNumeric.Minimum = new decimal(new int[] {
            0,
            -2147483648,
            0,
            -2147483648});
            this._upperBoundNumeric.Name = "_upperBoundNumeric";
            this._upperBoundNumeric.Size = new System.Drawing.Size(106, 20);
            this._upperBoundNumeric.TabIndex = 4;
            this._upperBoundNumeric.ValueChanged += new System.EventHandler(this._upperBoundNumeric_ValueChanged);
            // 
            // _upperBoundLabel
            // 
            this._upperBoundLabel.AutoSize = true;
            this._upperBoundLabel.Location = new System.Drawing.Point(12, 72);
            this._upperBoundLabel.Name = "_upperBoundLabel";
            this._upperBoundLabel.Size = new System.Drawing.Size(70, 13);
            this._upperBoundLabel.TabIndex = 3;
            this._upperBoundLabel.Text = "Upper Bound";
            // 
            // _lowerBoundLabel
            // 
            this._lowerBoundLabel.AutoSize = true;
            this._lowerBoundLabel.Location = new System.Drawing.Point(12, 46);
            this._lowerBoundLabel.Name = "_lowerBoundLabel";
            this._lowerBoundLabel.Size = new System.Drawing.Size(70, 13);
            this._lowerBoundLabel.TabIndex = 2;
            this._lowerBoundLabel.Text = "Lower Bound";
            // 
            // _lowerBoundNumeric
            // 
            this._lowerBoundNumeric.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lowerBoundNumeric.Location = new System.Drawing.Point(171, 44);
            this._lowerBoundNumeric.Maximum = new decimal(new int[] {
            -1,
            -1,
            0,
            0});
            this._lowerBoundNumeric.Minimum = new decimal(new int[] {
            0,
            -2147483648,
            0,
            -2147483648});
            this._lowerBoundNumeric.Name = "_lowerBoundNumeric";
            this._lowerBoundNumeric.Size = new System.Drawing.Size(106, 20);
            this._lowerBoundNumeric.TabIndex = 1;
            this._lowerBoundNumeric.ValueChanged += new System.EventHandler(this._lowerBoundNumeric_ValueChanged);
            // 
            // _enableWrappingCheckBox
            // 
            this._enableWrappingCheckBox.AutoSize = true;
            this._enableWrappingCheckBox.Location = new System.Drawing.Point(15, 19);
            this._enableWrappingCheckBox.Name = "_enableWrappingCheckBox";
            this._enableWrappingCheckBox.Size = new System.Drawing.Size(139, 17);
            this._enableWrappingCheckBox.TabIndex = 0;
            this._enableWrappingCheckBox.Text = "Values wrap at overflow";
            this._enableWrappingCheckBox.UseVisualStyleBackColor = true;
            this._enableWrappingCheckBox.CheckedChanged += new System.EventHandler(this._enableWrappingCheckBox_CheckedChanged);
            // 
            // CheckIncrement
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this._incrementByNumeric);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._millisecondsLabel);
            this.Controls.Add(this._millisecondsNumeric);
            this.Controls.Add(this._countLoopsNumeric);
            this.Controls.Add(this._countLoopsLabel);
            this.Controls.Add(this._variableTextBox);
            this.Controls.Add(this._varibaleLabel);
            this.Controls.Add(this._overFlowGroupBox);
            this.MinimumSize = new System.Drawing.Size(281, 220);
            this.Name = "CheckIncrement";
            this.Size = new System.Drawing.Size(300, 220);
            ((System.ComponentModel.ISupportInitialize)(this._countLoopsNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._millisecondsNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._incrementByNumeric)).EndInit();
            this._overFlowGroupBox.ResumeLayout(false);
            this._overFlowGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._upperBoundNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._lowerBoundNumeric)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.NumericUpDown _countLoopsNumeric;
        private System.Windows.Forms.Label _countLoopsLabel;
        private System.Windows.Forms.TextBox _variableTextBox;
        private System.Windows.Forms.Label _varibaleLabel;
        private System.Windows.Forms.NumericUpDown _millisecondsNumeric;
        private System.Windows.Forms.Label _millisecondsLabel;
        private System.Windows.Forms.NumericUpDown _incrementByNumeric;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox _overFlowGroupBox;
        private System.Windows.Forms.ComboBox _setRangeFromTypeCollection;
        private System.Windows.Forms.NumericUpDown _upperBoundNumeric;
        private System.Windows.Forms.Label _upperBoundLabel;
        private System.Windows.Forms.Label _lowerBoundLabel;
        private System.Windows.Forms.NumericUpDown _lowerBoundNumeric;
        private System.Windows.Forms.CheckBox _enableWrappingCheckBox;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
