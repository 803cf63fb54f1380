/*
 * A modal dialog that collects scan options: a timeout and an address range chosen as full range,
 * manual start and end, or a GUI mode. A caller runs Initialize to load values, shows the form,
 * then reads TimeOut, StartAddress, EndAddress and UseFullAddressing. Every text or radio change
 * runs UpdateControlStates, which sets which address boxes are enabled, parses the three boxes
 * into the backing fields and enables OK only when no box shows an error. The OK click then clears
 * both addresses in full-range or GUI mode.
 */
namespace PELTELOR.ElreVia.FdtIntegration
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
	public class FdtScanOptionsForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		private Button _btCancel;
		private System.Windows.Forms.Button _btOk;
		private System.Windows.Forms.RadioButton _rbFullRange;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox _tbScanTimeout;
		private System.Windows.Forms.RadioButton _rbManualRange;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox _tbEnd;
		private System.Windows.Forms.TextBox _tbStart;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ErrorProvider err;
		private RadioButton _rbUseGui;

		/// <summary>
		/// Defaults kept when Initialize gets an empty address; afterwards holds the last text that
		/// parsed as an int, since UpdateControlStates copies only valid text here.
		/// </summary>
		private string _stStartAddress = "0";
		private string _stEndAddress = "10";
		/// <summary>
		/// Scan timeout; changed only when the timeout box text parses as a 16-bit integer.
		/// </summary>
		private int _nScanTimeout = 30;
		/// <summary>
		/// Starts true so change events raised before and during Initialize skip
		/// UpdateControlStates; Initialize clears it at its end.
		/// </summary>
		private bool _bReload = true;

		public FdtScanOptionsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public void Initialize(int nScanTimeout, string stStartAddress, string stEndAddress)
		{
			// Setting Text and Checked below raises TextChanged and CheckedChanged; the flag keeps
			// those handlers from validating half-loaded values.
			_bReload = true;

			_nScanTimeout = nScanTimeout;
			_tbScanTimeout.Text = _nScanTimeout.ToString();
			_rbFullRange.Checked = true;
			// Full range starts selected, but its button is disabled, so the user can only switch
			// to manual or GUI mode and cannot switch back.
			_rbFullRange.Enabled = false;
		  
			// An empty argument keeps the current field value, e.g. "0" and "10" on a fresh form.
			if (stStartAddress != string.Empty)
			{
				_stStartAddress = stStartAddress;
			}

			_tbStart.Text = _stStartAddress;
			_tbStart.Enabled = false;

			if (stEndAddress != string.Empty)
			{
				_stEndAddress = stEndAddress;
			}

			_tbEnd.Text = _stEndAddress;
			_tbEnd.Enabled = false;

			err.SetIconAlignment(this._tbScanTimeout, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
			err.SetIconAlignment(this._tbStart, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
			err.SetIconAlignment(this._tbEnd, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);

			_bReload = false;
		}

		public bool UseFullAddressing
		{
			get { return _rbFullRange.Checked; }
		}

		public string StartAddress
		{
			get 
			{ 
				return _stStartAddress;
			}
		}

		public string EndAddress
		{
			get 
			{ 
				return _stEndAddress;
			}
		}

		public int TimeOut
		{
			get 
			{ 
				return _nScanTimeout;
			}
		}

		private void _rbFullRange_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		private void _rbManualRange_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		private void _rbUseGui_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		private void UpdateControlStates()
		{
			// Ignored while Initialize is loading the controls.
			if (!_bReload)
			{
				_btOk.Enabled = true;

				if (_rbFullRange.Checked || _rbUseGui.Checked)
				{
					_tbStart.Enabled = false;
					_tbEnd.Enabled = false;
				}
				else
				{
					_tbStart.Enabled = true;
					_tbEnd.Enabled = true;
				}

				// Each box is checked on its own, even when disabled: parsable text is copied to
				// its field and clears the error, while text such as "" or "abc" makes Convert
				// throw, sets the error and leaves the field at its last valid value.
				try
				{
					Convert.ToInt32(_tbStart.Text);
					_stStartAddress = _tbStart.Text;
					
					err.SetError(_tbStart, string.Empty);
				}
				catch
				{
					err.SetError(_tbStart, Strings.InvalidEntry);
				}
			
				try
				{
					Convert.ToInt32(_tbEnd.Text);
					_stEndAddress = _tbEnd.Text;
					err.SetError(_tbEnd, string.Empty);

				}
				catch
				{
					err.SetError(_tbEnd, Strings.InvalidEntry);
				}

				try
				{
					// ToInt16 limits the timeout to -32768..32767; "40000" overflows, is flagged,
					// and the previous timeout stays.
					_nScanTimeout = Convert.ToInt16(_tbScanTimeout.Text);
					err.SetError(_tbScanTimeout, string.Empty);
				}
				catch
				{
					err.SetError(_tbScanTimeout, Strings.InvalidEntry);
				}

				// OK is enabled only when all three boxes are free of errors; this overrides the
				// earlier Enabled = true.
				if (err.GetError(_tbScanTimeout) == string.Empty && err.GetError(_tbStart) == string.Empty && err.GetError(_tbEnd) == string.Empty)
				{
					_btOk.Enabled = true;
				}
				else
				{
					_btOk.Enabled = false;
				}
			}
		}

		private void _tbStart_TextChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		private void _tbEnd_TextChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();			
		}

		private void _tbScanTimeout_TextChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();			
		}

		private void _btOk_Click(object sender, System.EventArgs e)
		{
			// In full-range or GUI mode the addresses are cleared, so callers read empty
			// StartAddress and EndAddress; the button's DialogResult.OK then closes a modally
			// shown form.
			if (_rbFullRange.Checked || _rbUseGui.Checked)
			{
				_stStartAddress = string.Empty;
				_stEndAddress = string.Empty;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components, including the ErrorProvider, are released only on explicit
			// disposal.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FdtScanOptionsForm));
			this._btCancel = new System.Windows.Forms.Button();
			this._btOk = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this._tbScanTimeout = new System.Windows.Forms.TextBox();
			this._rbFullRange = new System.Windows.Forms.RadioButton();
			this._rbManualRange = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this._tbEnd = new System.Windows.Forms.TextBox();
			this._tbStart = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.err = new System.Windows.Forms.ErrorProvider(this.components);
			this._rbUseGui = new System.Windows.Forms.RadioButton();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.err)).BeginInit();
			this.SuspendLayout();
			// 
			// _btCancel
			// 
			this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._btCancel, "_btCancel");
			this._btCancel.Name = "_btCancel";
			this._btCancel.UseVisualStyleBackColor = true;
			// 
			// _btOk
			// 
			this._btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._btOk, "_btOk");
			this._btOk.Name = "_btOk";
			this._btOk.UseVisualStyleBackColor = true;
			this._btOk.Click += new System.EventHandler(this._btOk_Click);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _tbScanTimeout
			// 
			resources.ApplyResources(this._tbScanTimeout, "_tbScanTimeout");
			this._tbScanTimeout.Name = "_tbScanTimeout";
			this._tbScanTimeout.TextChanged += new System.EventHandler(this._tbScanTimeout_TextChanged);
			// 
			// _rbFullRange
			// 
			resources.ApplyResources(this._rbFullRange, "_rbFullRange");
			this._rbFullRange.Name = "_rbFullRange";
			this._rbFullRange.TabStop = true;
			this._rbFullRange.UseVisualStyleBackColor = true;
			this._rbFullRange.CheckedChanged += new System.EventHandler(this._rbFullRange_CheckedChanged);
			// 
			// _rbManualRange
			// 
			resources.ApplyResources(this._rbManualRange, "_rbManualRange");
			this._rbManualRange.Name = "_rbManualRange";
			this._rbManualRange.TabStop = true;
			this._rbManualRange.UseVisualStyleBackColor = true;
			this._rbManualRange.CheckedChanged += new System.EventHandler(this._rbManualRange_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Controls.Add(this.label5);
			this.groupBox2.Controls.Add(this._tbEnd);
			this.groupBox2.Controls.Add(this._tbStart);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// _tbEnd
			// 
			resources.ApplyResources(this._tbEnd, "_tbEnd");
			this._tbEnd.Name = "_tbEnd";
			this._tbEnd.TextChanged += new System.EventHandler(this._tbEnd_TextChanged);
			// 
			// _tbStart
			// 
			resources.ApplyResources(this._tbStart, "_tbStart");
			this._tbStart.Name = "_tbStart";
			this._tbStart.TextChanged += new System.EventHandler(this._tbStart_TextChanged);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// err
			// 
			this.err.ContainerControl = this;
			// 
			// _rbUseGui
			// 
			resources.ApplyResources(this._rbUseGui, "_rbUseGui");
			this._rbUseGui.Name = "_rbUseGui";
			this._rbUseGui.TabStop = true;
			this._rbUseGui.UseVisualStyleBackColor = true;
			this._rbUseGui.CheckedChanged += new System.EventHandler(this._rbUseGui_CheckedChanged);
			// 
			// FdtScanOptionsForm
			// 
			this.AcceptButton = this._btOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btCancel;
			this.Controls.Add(this._rbUseGui);
			this.Controls.Add(this.label2);
			this.Controls.Add(this._rbManualRange);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this._rbFullRange);
			this.Controls.Add(this._tbScanTimeout);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._btOk);
			this.Controls.Add(this._btCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FdtScanOptionsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.err)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}

}
