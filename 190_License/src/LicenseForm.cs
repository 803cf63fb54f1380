/*
 * Dialog in which the user edits company, serial number and software key into a LicenseKey object,
 * with each field checked as it is typed. Each TextChanged handler writes its field into the key,
 * shows any VeltebexInvalidLicenseKeyException message next to the field through the
 * ErrorProvider, and then recomputes which buttons are enabled. Apply confirms the key and closes
 * with OK, after which the caller reads LicenseKey back. Remove deletes the stored license from
 * the registry after a Yes/No question. A key assigned before the form loads fills the text boxes;
 * otherwise Load creates an empty one.
 */
using PELTELOR.ElreVia.Core;
using Key;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Waa.Utilities;

namespace License
{
	/// <summary>
	/// Dialog form for the configuration of the software license.
	/// </summary>
	public class LicenseForm : Form, PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Key being edited; every text handler writes into it, so it must be non-null by the time
		/// any of them runs.
		/// </summary>
		private LicenseKey licenseKey;

		/// <summary>
		/// The new license key (if changed).
		/// </summary>
		public LicenseKey LicenseKey
		{
			set
			{
				// The field is assigned before the text boxes are filled because each Text
				// assignment raises TextChanged, whose handler writes the value back into this key
				// and validates it.
				licenseKey = value;
				if (licenseKey != null)
				{
					txtCompany.Text = licenseKey.Company;
					txtSoftwareKey.Text = licenseKey.SoftwareKey;
					txtSerialNumber.Text = licenseKey.SerialNumber;
				}
			}
			get => licenseKey;
		}

		/// <summary>
		/// Creates an instance of LicenseForm.
		/// </summary>
		public LicenseForm()
		{
			InitializeComponent();
			// Apply starts disabled and is enabled only by ValidatebtnOk; Remove depends only on
			// whether the stored license is currently valid.
			applyButton.Enabled = false;
			removeButton.Enabled = SoftwareInformation.Instance.License.IsValid;
		}

		/// <summary>
		/// Returns the help topic of this form / control.
		/// </summary>
		/// <returns>help topic</returns>
		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		/// <summary>
		/// Returns the help topic url
		/// </summary>
		/// <returns>help url</returns>
		[SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification =
			"The return type must be string to match interface implementation.")]
		public string GetOnlineHelpUrl()
		{
			var engine = SystemInstances.Engine as IEngine3;
			// The help URL comes only from the OEM customization entry
			// "Help"/"Update_Software_License"; without that entry null is returned.
			if (engine.OEMCustomization.HasValue("Help", "Update_Software_License"))
				return engine.OEMCustomization.GetValue("Help", "Update_Software_License").ToString();
			return null;
		}

		private void ApplyButton_Click(object sender, EventArgs e)
		{
			// An invalid key only produces an error message and leaves the dialog open.
			if (!licenseKey.IsValid)
			{
				AP.Engine.MessageService.Error(Strings.LicenseForm_InvalidLicense);
				return;
			}

			string validationMessage;

			if (licenseKey.NeverExpires)
				validationMessage = Strings.LicenseForm_KeyValidateNoExpiration;
			else
			{
				// Days left are counted from today's date, ignoring the time of day; an expiration
				// ten days after today gives 10, and a past date gives a negative count.
				TimeSpan remainingtDays = licenseKey.ExpirationDate.Value - DateTime.Now.Date;

				validationMessage = string.Format(CultureInfo.InvariantCulture, Strings.LicenseForm_KeyValidate, remainingtDays.Days);
			}

			AP.Engine.MessageService.Information(validationMessage);
			// OK tells LicenseCommand to store LicenseKey; the keep button returns Cancel, which
			// leaves the stored license unchanged.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void RemoveButton_Click(object sender, EventArgs e)
		{
			if (!SoftwareInformation.Instance.License.IsValid)
			{
				AP.Engine.MessageService.Error(Strings.LicenseForm_NoLicenseToRemove);
				return;
			}

			if (VeltebexMessageBox.ShowQuestion(Strings.LicenseForm_RemoveLicenseQuestion, MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				try
				{
					// Closing without setting DialogResult makes ShowDialog return Cancel, so the
					// caller does not store the edited key after a removal.
					SoftwareInformation.Instance.License.ClearFromRegistry();
				}
				catch (InvalidOperationException)
				{
					AP.Engine.MessageService.Error(Strings.LicenseForm_LicenseRemovalError);
					return;
				}

				Close();
				AP.Engine.MessageService.Information(Strings.LicenseForm_SuccessfullyRemovedLicense);
			}
		}

		private void KeepLicenseButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void LicenseForm_Load(object sender, EventArgs e)
		{
			var oemCustomization = (SystemInstances.Engine as IEngine3).OEMCustomization;
			imageTop.Image = (Image)oemCustomization.GetValue("License", "CompanyLogo");

			// Empty text boxes raise no TextChanged, so the handlers are called directly to set
			// the first error marks and button states on the new empty key.
			if (licenseKey == null)
			{
				licenseKey = new LicenseKey();
				txtCompany.Focus();
				TxtCompany_TextChanged(sender, e);
				TxtSerialNumber_TextChanged(sender, e);
				TxtSoftwareKey_TextChanged(sender, e);
			}
			// lblTitle and keepLicenseButton hold format strings whose placeholder receives the
			// license name, taken from the edited key or else from the stored license.
			if (licenseKey?.ProductCode?.LicenseName != null)
			{
				lblTitle.Text = string.Format(CultureInfo.InvariantCulture, lblTitle.Text, licenseKey.ProductCode.LicenseName);
				keepLicenseButton.Text = string.Format(CultureInfo.InvariantCulture, keepLicenseButton.Text, licenseKey.ProductCode.LicenseName);
			}
			else
			{
				var license = SoftwareInformation.Instance.License;
				lblTitle.Text = string.Format(CultureInfo.InvariantCulture, lblTitle.Text, license.ProductCode.LicenseName);
				keepLicenseButton.Text = string.Format(CultureInfo.InvariantCulture, keepLicenseButton.Text, license.ProductCode.LicenseName);
			}
		}

		private void TxtSoftwareKey_TextChanged(object sender, EventArgs e)
		{
			try
			{
				licenseKey.SoftwareKey = txtSoftwareKey.Text;
				// ValidateKey reports an invalid key by throwing; the finally block refreshes the
				// buttons whether or not it throws.
				SoftwareInformation.ValidateKey(licenseKey);
				errorProvider.SetError(txtSoftwareKey, null);
			}
			catch (VeltebexInvalidLicenseKeyException ex)
			{
				errorProvider.SetError(txtSoftwareKey, ex.Message);
			}
			finally
			{
				ValidatebtnOk();
			}
		}

		private void TxtSerialNumber_TextChanged(object sender, EventArgs e)
		{
			try
			{
				licenseKey.SerialNumber = txtSerialNumber.Text;
				errorProvider.SetError(txtSerialNumber, null);
			}
			catch (VeltebexInvalidLicenseKeyException ex)
			{
				errorProvider.SetError(txtSerialNumber, ex.Message);
			}
			finally
			{
				// A new serial number makes the software-key check run again on the same key, and
				// that check also refreshes the buttons.
				TxtSoftwareKey_TextChanged(this, new EventArgs());
			}
		}

		private void TxtCompany_TextChanged(object sender, EventArgs e)
		{
			try
			{
				licenseKey.Company = txtCompany.Text;
				errorProvider.SetError(txtCompany, null);
			}
			catch (VeltebexInvalidLicenseKeyException ex)
			{
				errorProvider.SetError(txtCompany, ex.Message);
			}
			finally
			{
				ValidatebtnOk();
			}
		}

		private void ValidatebtnOk()
		{
			licenseKey.ResetValidLicense();
			// Apply needs a valid key that differs from the stored license, so applying the
			// unchanged key stays disabled.
			applyButton.Enabled = licenseKey.IsValid && !licenseKey.Equals(SoftwareInformation.Instance.License);

			removeButton.Enabled = SoftwareInformation.Instance.License.IsValid;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Methods

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method properly, if it is changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseForm));
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
			this.pnlTop = new System.Windows.Forms.Panel();
			this.imageTop = new System.Windows.Forms.PictureBox();
			this.lblTitle = new System.Windows.Forms.Label();
			this.pnlTopLine = new System.Windows.Forms.Panel();
			this.lblCompany = new System.Windows.Forms.Label();
			this.txtCompany = new System.Windows.Forms.TextBox();
			this.lblSerialNumber = new System.Windows.Forms.Label();
			this.txtSerialNumber = new System.Windows.Forms.TextBox();
			this.lblSoftwareKey = new System.Windows.Forms.Label();
			this.txtSoftwareKey = new System.Windows.Forms.TextBox();
			this.pnlBottomLine = new System.Windows.Forms.Panel();
			this.buttonsLayout = new System.Windows.Forms.FlowLayoutPanel();
			this.keepLicenseButton = new System.Windows.Forms.Button();
			this.applyButton = new System.Windows.Forms.Button();
			this.removeButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.mainLayout.SuspendLayout();
			this.pnlTop.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.imageTop)).BeginInit();
			this.buttonsLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// errorProvider
			// 
			this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.errorProvider.ContainerControl = this;
			// 
			// mainLayout
			// 
			resources.ApplyResources(this.mainLayout, "mainLayout");
			this.mainLayout.Controls.Add(this.pnlTop, 0, 0);
			this.mainLayout.Controls.Add(this.pnlTopLine, 0, 1);
			this.mainLayout.Controls.Add(this.lblCompany, 0, 2);
			this.mainLayout.Controls.Add(this.txtCompany, 0, 3);
			this.mainLayout.Controls.Add(this.lblSerialNumber, 0, 5);
			this.mainLayout.Controls.Add(this.txtSerialNumber, 0, 6);
			this.mainLayout.Controls.Add(this.lblSoftwareKey, 0, 8);
			this.mainLayout.Controls.Add(this.txtSoftwareKey, 0, 9);
			this.mainLayout.Controls.Add(this.pnlBottomLine, 0, 10);
			this.mainLayout.Controls.Add(this.buttonsLayout, 0, 11);
			this.mainLayout.Name = "mainLayout";
			// 
			// pnlTop
			// 
			this.pnlTop.BackColor = System.Drawing.Color.White;
			this.pnlTop.Controls.Add(this.imageTop);
			this.pnlTop.Controls.Add(this.lblTitle);
			resources.ApplyResources(this.pnlTop, "pnlTop");
			this.pnlTop.Name = "pnlTop";
			// 
			// imageTop
			// 
			resources.ApplyResources(this.imageTop, "imageTop");
			this.imageTop.Name = "imageTop";
			this.imageTop.TabStop = false;
			// 
			// lblTitle
			// 
			resources.ApplyResources(this.lblTitle, "lblTitle");
			this.lblTitle.Name = "lblTitle";
			// 
			// pnlTopLine
			// 
			this.pnlTopLine.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.pnlTopLine, "pnlTopLine");
			this.pnlTopLine.Name = "pnlTopLine";
			// 
			// lblCompany
			// 
			resources.ApplyResources(this.lblCompany, "lblCompany");
			this.lblCompany.Name = "lblCompany";
			// 
			// txtCompany
			// 
			resources.ApplyResources(this.txtCompany, "txtCompany");
			this.txtCompany.Name = "txtCompany";
			this.txtCompany.TextChanged += new System.EventHandler(this.TxtCompany_TextChanged);
			// 
			// lblSerialNumber
			// 
			resources.ApplyResources(this.lblSerialNumber, "lblSerialNumber");
			this.lblSerialNumber.Name = "lblSerialNumber";
			// 
			// txtSerialNumber
			// 
			resources.ApplyResources(this.txtSerialNumber, "txtSerialNumber");
			this.txtSerialNumber.Name = "txtSerialNumber";
			this.txtSerialNumber.TextChanged += new System.EventHandler(this.TxtSerialNumber_TextChanged);
			// 
			// lblSoftwareKey
			// 
			resources.ApplyResources(this.lblSoftwareKey, "lblSoftwareKey");
			this.lblSoftwareKey.Name = "lblSoftwareKey";
			// 
			// txtSoftwareKey
			// 
			resources.ApplyResources(this.txtSoftwareKey, "txtSoftwareKey");
			this.txtSoftwareKey.Name = "txtSoftwareKey";
			this.txtSoftwareKey.TextChanged += new System.EventHandler(this.TxtSoftwareKey_TextChanged);
			// 
			// pnlBottomLine
			// 
			this.pnlBottomLine.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.pnlBottomLine, "pnlBottomLine");
			this.pnlBottomLine.Name = "pnlBottomLine";
			// 
			// buttonsLayout
			// 
			resources.ApplyResources(this.buttonsLayout, "buttonsLayout");
			this.buttonsLayout.Controls.Add(this.keepLicenseButton);
			this.buttonsLayout.Controls.Add(this.removeButton);
			this.buttonsLayout.Controls.Add(this.applyButton);
			this.buttonsLayout.Name = "buttonsLayout";
			// 
			// keepLicenseButton
			// 
			resources.ApplyResources(this.keepLicenseButton, "keepLicenseButton");
			this.keepLicenseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.keepLicenseButton.Name = "keepLicenseButton";
			this.keepLicenseButton.UseVisualStyleBackColor = true;
			this.keepLicenseButton.Click += new System.EventHandler(this.KeepLicenseButton_Click);
			// 
			// applyButton
			// 
			resources.ApplyResources(this.applyButton, "applyButton");
			this.applyButton.Name = "applyButton";
			this.applyButton.UseVisualStyleBackColor = true;
			this.applyButton.Click += new System.EventHandler(this.ApplyButton_Click);
			// 
			// removeButton
			// 
			resources.ApplyResources(this.removeButton, "removeButton");
			this.removeButton.Name = "removeButton";
			this.removeButton.UseVisualStyleBackColor = true;
			this.removeButton.Click += new System.EventHandler(this.RemoveButton_Click);
			// 
			// LicenseForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.keepLicenseButton;
			this.Controls.Add(this.mainLayout);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LicenseForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.LicenseForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.mainLayout.ResumeLayout(false);
			this.mainLayout.PerformLayout();
			this.pnlTop.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.imageTop)).EndInit();
			this.buttonsLayout.ResumeLayout(false);
			this.buttonsLayout.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Fields
		/// <summary>
		/// Container that owns errorProvider and toolTip; Dispose releases it together with the
		/// form.
		/// </summary>
		private IContainer components;
		private ErrorProvider errorProvider;
		private ToolTip toolTip;
		private TableLayoutPanel mainLayout;
		private Panel pnlTopLine;
		private Label lblCompany;
		private Label lblSerialNumber;
		private TextBox txtSerialNumber;
		private Label lblSoftwareKey;
		private TextBox txtSoftwareKey;
		private Panel pnlBottomLine;
		private Panel pnlTop;
		protected PictureBox imageTop;
		protected Label lblTitle;
		private TextBox txtCompany;
		private FlowLayoutPanel buttonsLayout;
		private Button keepLicenseButton;
		private Button applyButton;
		private Button removeButton;
		#endregion

	}
}
