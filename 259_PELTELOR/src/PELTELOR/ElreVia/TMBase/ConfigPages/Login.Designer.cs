using System.Windows.Forms;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
	partial class Login
	{
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._downloadComboBox = new System.Windows.Forms.ComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._updateBootAppComboBox = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this._variableLocationChangedComboBox = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this._unknownAppInRunComboBox = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this._initPersistentVarsComboBox = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this._foreignAppsComboBox = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this._onlineChangeComboBox = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this._authGroupBox = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.label8 = new System.Windows.Forms.Label();
			this._passwordTextBox = new System.Windows.Forms.TextBox();
			this._userNameTextBox = new System.Windows.Forms.TextBox();
			this._authActiveCheckBox = new System.Windows.Forms.CheckBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._queriesTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.groupBox1.SuspendLayout();
			this._authGroupBox.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this._tableLayoutPanel.SuspendLayout();
			this._queriesTableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _downloadComboBox
			// 
			this._downloadComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this._downloadComboBox.FormattingEnabled = true;
			this._downloadComboBox.Items.AddRange(new object[] {
            Strings.DLG_LOGIN_OPTION_UNEXPECTED,
            Strings.DLG_LOGIN_OPTION_YES,
            Strings.DLG_LOGIN_OPTION_NO});
			this._downloadComboBox.Location = new System.Drawing.Point(139, 3);
			this._downloadComboBox.Name = "_downloadComboBox";
			this._downloadComboBox.Size = new System.Drawing.Size(143, 21);
			this._downloadComboBox.TabIndex = 0;
			// 
			// groupBox1
			// 
			this.groupBox1.AutoSize = true;
			this.groupBox1.Controls.Add(this._queriesTableLayoutPanel);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Location = new System.Drawing.Point(3, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(293, 267);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Queries during download";
			// 
			// _updateBootAppComboBox
			// 
			this._updateBootAppComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this._updateBootAppComboBox.Enabled = false;
			this._updateBootAppComboBox.FormattingEnabled = true;
			this._updateBootAppComboBox.Items.AddRange(new object[] {
            Strings.DLG_LOGIN_OPTION_UNEXPECTED,
            Strings.DLG_LOGIN_OPTION_NO,
            Strings.DLG_LOGIN_OPTION_YES});
			this._updateBootAppComboBox.Location = new System.Drawing.Point(139, 57);
			this._updateBootAppComboBox.Name = "_updateBootAppComboBox";
			this._updateBootAppComboBox.Size = new System.Drawing.Size(143, 21);
			this._updateBootAppComboBox.TabIndex = 13;
			// 
			// label7
			// 
			this.label7.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label7.AutoSize = true;
			this.label7.Enabled = false;
			this.label7.Location = new System.Drawing.Point(3, 61);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(120, 13);
			this.label7.TabIndex = 12;
			this.label7.Text = "Update boot application";
			// 
			// label6
			// 
			this.label6.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(3, 88);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(130, 13);
			this.label6.TabIndex = 11;
			this.label6.Text = "Variable location changed";
			// 
			// _variableLocationChangedComboBox
			// 
			this._variableLocationChangedComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this._variableLocationChangedComboBox.FormattingEnabled = true;
			this._variableLocationChangedComboBox.Items.AddRange(new object[] {
            Strings.DLG_LOGIN_OPTION_UNEXPECTED,
            Strings.DLG_LOGIN_OPTION_YES,
            Strings.DLG_LOGIN_OPTION_NO,
            Strings.DLG_LOGIN_OPTION_IGNORE});
			this._variableLocationChangedComboBox.Location = new System.Drawing.Point(139, 84);
			this._variableLocationChangedComboBox.Name = "_variableLocationChangedComboBox";
			this._variableLocationChangedComboBox.Size = new System.Drawing.Size(143, 21);
			this._variableLocationChangedComboBox.TabIndex = 10;
			// 
			// label5
			// 
			this.label5.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(3, 169);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(112, 13);
			this.label5.TabIndex = 9;
			this.label5.Text = "Unknown app in RUN";
			// 
			// _unknownAppInRunComboBox
			// 
			this._unknownAppInRunComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this._unknownAppInRunComboBox.FormattingEnabled = true;
			this._unknownAppInRunComboBox.Items.AddRange(new object[] {
            Strings.DLG_LOGIN_OPTION_UNEXPECTED,
            Strings.DLG_LOGIN_OPTION_YES,
            Strings.DLG_LOGIN_OPTION_NO});
			this._unknownAppInRunComboBox.Location = new System.Drawing.Point(139, 165);
			this._unknownAppInRunComboBox.Name = "_unknownAppInRunComboBox";
			this._unknownAppInRunComboBox.Size = new System.Drawing.Size(145, 21);
			this._unknownAppInRunComboBox.TabIndex = 8;
			// 
			// label4
			// 
			this.label4.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(3, 142);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(92, 13);
			this.label4.TabIndex = 7;
			this.label4.Text = "Init persistent vars";
			// 
			// _initPersistentVarsComboBox
			// 
			this._initPersistentVarsComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this._initPersistentVarsComboBox.FormattingEnabled = true;
			this._initPersistentVarsComboBox.Items.AddRange(new object[] {
            Strings.DLG_LOGIN_OPTION_UNEXPECTED,
            Strings.DLG_LOGIN_OPTION_YES,
            Strings.DLG_LOGIN_OPTION_NO,
            Strings.DLG_LOGIN_OPTION_IGNORE});
			this._initPersistentVarsComboBox.Location = new System.Drawing.Point(139, 138);
			this._initPersistentVarsComboBox.Name = "_initPersistentVarsComboBox";
			this._initPersistentVarsComboBox.Size = new System.Drawing.Size(143, 21);
			this._initPersistentVarsComboBox.TabIndex = 6;
			// 
			// label3
			// 
			this.label3.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(3, 115);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(101, 13);
			this.label3.TabIndex = 5;
			this.label3.Text = "Foreign applications";
			// 
			// _foreignAppsComboBox
			// 
			this._foreignAppsComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this._foreignAppsComboBox.FormattingEnabled = true;
			this._foreignAppsComboBox.Items.AddRange(new object[] {
            Strings.DLG_LOGIN_OPTION_UNEXPECTED,
            Strings.DLG_LOGIN_OPTION_NO,
            Strings.DLG_LOGIN_OPTION_ALL,
            Strings.DLG_LOGIN_OPTION_NONE});
			this._foreignAppsComboBox.Location = new System.Drawing.Point(139, 111);
			this._foreignAppsComboBox.Name = "_foreignAppsComboBox";
			this._foreignAppsComboBox.Size = new System.Drawing.Size(143, 21);
			this._foreignAppsComboBox.TabIndex = 4;
			// 
			// label2
			// 
			this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(3, 34);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(74, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "OnlineChange";
			// 
			// _onlineChangeComboBox
			// 
			this._onlineChangeComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this._onlineChangeComboBox.FormattingEnabled = true;
			this._onlineChangeComboBox.Items.AddRange(new object[] {
            Strings.DLG_LOGIN_OPTION_UNEXPECTED,
            Strings.DLG_LOGIN_OPTION_ONLINE_CHANGE,
            Strings.DLG_LOGIN_OPTION_DOWNLOAD,
            Strings.DLG_LOGIN_OPTION_LOGIN_WITHOUT_CHANGE,
            Strings.DLG_LOGIN_OPTION_CANCEL});
			this._onlineChangeComboBox.Location = new System.Drawing.Point(139, 30);
			this._onlineChangeComboBox.Name = "_onlineChangeComboBox";
			this._onlineChangeComboBox.Size = new System.Drawing.Size(143, 21);
			this._onlineChangeComboBox.TabIndex = 2;
			this._onlineChangeComboBox.SelectedValueChanged += new System.EventHandler(this._onlineChangeComboBox_SelectedValueChanged);
			// 
			// label1
			// 
			this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 7);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(55, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Download";
			// 
			// _authGroupBox
			// 
			this._authGroupBox.AutoSize = true;
			this._authGroupBox.Controls.Add(this.tableLayoutPanel2);
			this._authGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._authGroupBox.Location = new System.Drawing.Point(3, 276);
			this._authGroupBox.Name = "_authGroupBox";
			this._authGroupBox.Size = new System.Drawing.Size(293, 71);
			this._authGroupBox.TabIndex = 2;
			this._authGroupBox.TabStop = false;
			this._authGroupBox.Text = "Authentication";
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.AutoSize = true;
			this.tableLayoutPanel2.ColumnCount = 2;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Controls.Add(this._authActiveCheckBox, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this._passwordTextBox, 1, 1);
			this.tableLayoutPanel2.Controls.Add(this.label8, 0, 1);
			this.tableLayoutPanel2.Controls.Add(this._userNameTextBox, 1, 0);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 16);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 2;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.Size = new System.Drawing.Size(287, 52);
			this.tableLayoutPanel2.TabIndex = 9;
			// 
			// label8
			// 
			this.label8.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(3, 32);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(56, 13);
			this.label8.TabIndex = 8;
			this.label8.Text = "Password:";
			this.toolTip1.SetToolTip(this.label8, "Warning! The username and password will be saved unencrypted in the Test Script!");
			// 
			// _passwordTextBox
			// 
			this._passwordTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
			this._passwordTextBox.Location = new System.Drawing.Point(86, 29);
			this._passwordTextBox.Name = "_passwordTextBox";
			this._passwordTextBox.Size = new System.Drawing.Size(198, 20);
			this._passwordTextBox.TabIndex = 2;
			this._passwordTextBox.UseSystemPasswordChar = true;
			this.toolTip1.SetToolTip(this._passwordTextBox, "Warning! The username and password will be saved unencrypted in the Test Script!");
			// 
			// _userNameTextBox
			// 
			this._userNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
			this._userNameTextBox.Location = new System.Drawing.Point(86, 3);
			this._userNameTextBox.Name = "_userNameTextBox";
			this._userNameTextBox.Size = new System.Drawing.Size(198, 20);
			this._userNameTextBox.TabIndex = 1;
			this.toolTip1.SetToolTip(this._userNameTextBox, "Warning! The username and password will be saved unencrypted in the Test Script!");
			// 
			// _authActiveCheckBox
			// 
			this._authActiveCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this._authActiveCheckBox.AutoSize = true;
			this._authActiveCheckBox.Location = new System.Drawing.Point(3, 4);
			this._authActiveCheckBox.Name = "_authActiveCheckBox";
			this._authActiveCheckBox.Size = new System.Drawing.Size(77, 17);
			this._authActiveCheckBox.TabIndex = 0;
			this._authActiveCheckBox.Text = "Username:";
			this.toolTip1.SetToolTip(this._authActiveCheckBox, "Warning! The username and password will be saved unencrypted in the Test Script!");
			this._authActiveCheckBox.UseVisualStyleBackColor = true;
			this._authActiveCheckBox.CheckedChanged += new System.EventHandler(this._authActiveCheckBox_CheckedChanged);
			// 
			// _tableLayoutPanel
			// 
			this._tableLayoutPanel.AutoSize = true;
			this._tableLayoutPanel.ColumnCount = 1;
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanel.Controls.Add(this.groupBox1, 0, 0);
			this._tableLayoutPanel.Controls.Add(this._authGroupBox, 0, 1);
			this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			this._tableLayoutPanel.RowCount = 2;
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.Size = new System.Drawing.Size(299, 350);
			this._tableLayoutPanel.TabIndex = 3;
			// 
			// _queriesTableLayoutPanel
			// 
			this._queriesTableLayoutPanel.AutoSize = true;
			this._queriesTableLayoutPanel.ColumnCount = 2;
			this._queriesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._queriesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._queriesTableLayoutPanel.Controls.Add(this.label1, 0, 0);
			this._queriesTableLayoutPanel.Controls.Add(this._unknownAppInRunComboBox, 1, 6);
			this._queriesTableLayoutPanel.Controls.Add(this.label5, 0, 6);
			this._queriesTableLayoutPanel.Controls.Add(this._variableLocationChangedComboBox, 1, 3);
			this._queriesTableLayoutPanel.Controls.Add(this.label6, 0, 3);
			this._queriesTableLayoutPanel.Controls.Add(this._initPersistentVarsComboBox, 1, 5);
			this._queriesTableLayoutPanel.Controls.Add(this.label4, 0, 5);
			this._queriesTableLayoutPanel.Controls.Add(this._updateBootAppComboBox, 1, 2);
			this._queriesTableLayoutPanel.Controls.Add(this._downloadComboBox, 1, 0);
			this._queriesTableLayoutPanel.Controls.Add(this._foreignAppsComboBox, 1, 4);
			this._queriesTableLayoutPanel.Controls.Add(this.label3, 0, 4);
			this._queriesTableLayoutPanel.Controls.Add(this.label7, 0, 2);
			this._queriesTableLayoutPanel.Controls.Add(this.label2, 0, 1);
			this._queriesTableLayoutPanel.Controls.Add(this._onlineChangeComboBox, 1, 1);
			this._queriesTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._queriesTableLayoutPanel.Location = new System.Drawing.Point(3, 16);
			this._queriesTableLayoutPanel.Name = "_queriesTableLayoutPanel";
			this._queriesTableLayoutPanel.RowCount = 8;
			this._queriesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._queriesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._queriesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._queriesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._queriesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._queriesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._queriesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._queriesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._queriesTableLayoutPanel.Size = new System.Drawing.Size(287, 248);
			this._queriesTableLayoutPanel.TabIndex = 14;
			// 
			// Login
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._tableLayoutPanel);
			this.MinimumSize = new System.Drawing.Size(280, 350);
			this.Name = "Login";
			this.Size = new System.Drawing.Size(299, 350);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this._authGroupBox.ResumeLayout(false);
			this._authGroupBox.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			this._queriesTableLayoutPanel.ResumeLayout(false);
			this._queriesTableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private ComboBox _downloadComboBox;
		private GroupBox groupBox1;
		private Label label1;
		private Label label3;
		private ComboBox _foreignAppsComboBox;
		private Label label2;
		private ComboBox _onlineChangeComboBox;
		private Label label4;
		private ComboBox _initPersistentVarsComboBox;
		private Label label5;
		private ComboBox _unknownAppInRunComboBox;
		private Label label6;
		private ComboBox _variableLocationChangedComboBox;
		private GroupBox _authGroupBox;
		private CheckBox _authActiveCheckBox;
		private Label label8;
		private TextBox _passwordTextBox;
		private TextBox _userNameTextBox;
		private ToolTip toolTip1;
		private ComboBox _updateBootAppComboBox;
		private Label label7;
		private TableLayoutPanel _tableLayoutPanel;
		private TableLayoutPanel _queriesTableLayoutPanel;
		private TableLayoutPanel tableLayoutPanel2;
	}
}
