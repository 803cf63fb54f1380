namespace PELTELOR.ElreVia.TestDriverSystem.ConfigPages
{
	partial class UninstallAndCheckMessageHandlerPage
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UninstallAndCheckMessageHandlerPage));
			_tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			_identifierLabel = new System.Windows.Forms.Label();
			_timeoutLabel = new System.Windows.Forms.Label();
			_identifierTextBox = new System.Windows.Forms.TextBox();
			_timeoutTextBox = new System.Windows.Forms.TextBox();
			_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			_toolTip = new System.Windows.Forms.ToolTip(this.components);
			_tableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _tableLayoutPanel
			// 
			resources.ApplyResources(_tableLayoutPanel, "_tableLayoutPanel");
			_tableLayoutPanel.Controls.Add(_identifierLabel, 0, 0);
			_tableLayoutPanel.Controls.Add(_timeoutLabel, 0, 1);
			_tableLayoutPanel.Controls.Add(_identifierTextBox, 1, 0);
			_tableLayoutPanel.Controls.Add(_timeoutTextBox, 1, 1);
			_tableLayoutPanel.Name = "_tableLayoutPanel";
			// 
			// _identifierLabel
			// 
			resources.ApplyResources(_identifierLabel, "_identifierLabel");
			_identifierLabel.Name = "_identifierLabel";
			// 
			// _timeoutLabel
			// 
			resources.ApplyResources(_timeoutLabel, "_timeoutLabel");
			_timeoutLabel.Name = "_timeoutLabel";
			// 
			// _identifierTextBox
			// 
			resources.ApplyResources(_identifierTextBox, "_identifierTextBox");
			_identifierTextBox.Name = "_identifierTextBox";
			_identifierTextBox.Validating += OnValidating_SaveAndValidate;
			// 
			// _timeoutTextBox
			// 
			resources.ApplyResources(_timeoutTextBox, "_timeoutTextBox");
			_timeoutTextBox.Name = "_timeoutTextBox";
			_timeoutTextBox.Validating += OnValidating_SaveAndValidate;
			// 
			// _errorProvider
			// 
			_errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			_errorProvider.ContainerControl = this;
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(_tableLayoutPanel);
			this.Name = "UninstallAndCheckMessageHandlerPage";
			_tableLayoutPanel.ResumeLayout(false);
			_tableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(_errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
		private System.Windows.Forms.Label _identifierLabel;
		private System.Windows.Forms.Label _timeoutLabel;
		private System.Windows.Forms.TextBox _identifierTextBox;
		private System.Windows.Forms.TextBox _timeoutTextBox;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.ToolTip _toolTip;
	}
}
