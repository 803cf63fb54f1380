/*
 * Shows a dialog that lists the given store products, all pre-checked, next to the connected
 * CodeMeter dongles, and on Install downloads each checked product and registers its license. The
 * product URL drives both the package download and the update info, and the license type in the
 * update info picks the path: SCL writes to the selected dongle through SingleLicense, and RL adds
 * a ticket to the runtime ticket storage. ReadDongles refills the dongle combo box at
 * construction, on Refresh and while the user retries a missing dongle. Only when every product
 * succeeds does the dialog dispose itself and open the package manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Core.OnlineHelp;
namespace PELTELOR.ElreVia.Store
{
	[AssociatedOnlineHelpTopic("core_Store.chm::/_sto_overview.htm")]
	public class InstallAndLicenseDialog : Form
	{
		/// <summary>
		/// Products passed to the constructor; the list box holds the same instances, so checked
		/// items are read back as Product.
		/// </summary>
		IList<Product> _products;
		private IContainer components;
		private Button _cancelButton;
		private Button _installButton;
		private CheckedListBox _productListBox;
		private Label _installLabel1;
		private ComboBox _dongleCombobox;
		private Label _dongleLabel;
		private Button _refreshButton;

		public InstallAndLicenseDialog()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Fills and checks every product before reading dongles. With an empty list nothing is
		/// checked, so InstallAndLicense returns true at once.
		/// </summary>
		public InstallAndLicenseDialog(IList<Product> products)
			: this()
		{
			_products = products;

			foreach (Product product in _products)
			{
				_productListBox.Items.Add(product);
			}

			for (int i = 0; i < _productListBox.Items.Count; i++)
			{
				_productListBox.SetItemChecked(i, true);
			}
			ReadDongles();
		}
		#region Methods
		/// <summary>
		/// Clears the combo box first so repeated calls never duplicate entries. A failure while
		/// querying CodeMeter is reported and keeps the entries added before it. The first dongle
		/// is selected when any exist, and the SCL path tests for that selection.
		/// </summary>
		void ReadDongles()
		{
			try
			{
				_dongleCombobox.Items.Clear();
				using (CodeMeterSubSystem css = new CodeMeterSubSystem(true))
				{
					foreach (var dongle in css.GetConnectedDongles())
					{
						DongleItem item = new DongleItem(dongle);
						_dongleCombobox.Items.Add(item);
					}
				}
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}

			if (_dongleCombobox.Items.Count > 0)
			{
				_dongleCombobox.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Returns true only if every checked product licenses without error; a failure in one
		/// product is reported, sets the result to false, and the loop moves on to the next. A
		/// product whose download or update info comes back null is skipped without changing the
		/// result.
		/// </summary>
		bool InstallAndLicense()
		{
			bool ok = true;
			foreach (Product product in _productListBox.CheckedItems)
			{
				try
				{
					IPackageInstallationInfo2 packageInstallationInfo = DownloadManager.Instance().Download(new Uri(product.URL), this, true) as IPackageInstallationInfo2;
					UpdateInfo info = DownloadManager.Instance().ReadUpdateInfo(new Uri(product.URL));
					if (packageInstallationInfo == null || info == null)
						continue;

					Cursor = Cursors.WaitCursor;
					// SCL needs a dongle. If none is selected, the user is asked to retry, and
					// each retry rereads the dongles. The loop ends on Cancel or once a dongle is
					// selected; after a cancel with no dongle, the product is skipped and the
					// result is unchanged.
					if (info.License == UpdateInfo.LicenseType.SCL)
					{
						if (_dongleCombobox.SelectedItem == null)
						{
							while (APEnvironment.Engine.MessageService.Prompt(Strings.DongleNeeded, PromptChoice.RetryCancel, PromptResult.Retry) == PromptResult.Retry && _dongleCombobox.SelectedItem == null)
							{
								ReadDongles();
							}
						}
						if (_dongleCombobox.SelectedItem != null)
						{
							bool result = SingleLicense(_dongleCombobox.SelectedItem as DongleItem, product, packageInstallationInfo);
							ok &= result;
						}
					}
					else if (info.License == UpdateInfo.LicenseType.RL)
					{
						// RL licenses become a ticket carrying the product's license ticket id and
						// name, and the result follows AddTicket.
						IRTSTicketStorageService ticketStorageService = APEnvironment.CreateRTSTicketStorageService();
						ISingleLicenseStoreTicket ticket = APEnvironment.CreateStoreTicket();
						ticket.TicketId = product.LicenseTicket;
						ticket.ProductName = product.Name;
						bool result = ticketStorageService.AddTicket(ticket);
						ok &= result;
					}
					Cursor = Cursors.Default;
				}
				catch (Exception ex)
				{
					APEnvironment.Engine.MessageService.Error(ex.Message);
					ok = false;
				}
			}
			return ok;
		}

		/// <summary>
		/// Writes the product's license ticket to the dongle at most once, using the license data
		/// of the first library or plugin that declares CodeMeter protection. Libraries are checked
		/// before plugins, and updateVendorCodeMeter makes every later match skip the update.
		/// </summary>
		static bool SingleLicense(DongleItem item, Product product, IPackageInstallationInfo2 packageInstallationInfo)
		{
			bool ret = true;
			var updateVendorCodeMeter = false;
			if (packageInstallationInfo != null && packageInstallationInfo.LibraryInfos != null)
			{
				foreach (ILibraryInfo library in packageInstallationInfo.LibraryInfos)
				{
					IManagedLibraryManager managedLibMgr = APEnvironment.CreateManagedLibraryMgr();
					IManagedLibraryRepository repository;
					IManagedLibrary managedLibrary = null;
					try
					{
						managedLibrary = managedLibMgr.FindLibrary(library.DisplayName, out repository);
					}
					catch (Exception exc)
					{
						APEnvironment.Engine.MessageService.Error(exc.Message);
						ret = false;
					}
					// A library that cannot be found ends the library scan, but the plugin scan
					// below still runs.
					if (managedLibrary == null) break;
					var licenseInfo = managedLibrary is IManagedLibrary5 ? (((IManagedLibrary5)managedLibrary).RequiredLicenseInfo as ICodeMeterLibraryLicenseInfo2) : null;
					if (licenseInfo != null)
					{
						if (!updateVendorCodeMeter)
						{
							// The set holds the main firm code plus the alternatives, and
							// duplicates drop out: main 10 with alternatives 10 and 11 gives {10,
							// 11}.
							var firmCodes = new HashSet<uint>();
							firmCodes.Add(licenseInfo.FirmCode);
							foreach (var firmCode in licenseInfo.AlternativeFirmCodes)
							{
								firmCodes.Add(firmCode);
							}
							var result = CodeMeterDongle.Update(product.LicenseTicket, licenseInfo.ActivationUrl, firmCodes, item.DongleInfo);
                            // A non-empty result from Update is shown as an error. The flag is
                            // still set below, so no later library or plugin tries again.
                            if (!string.IsNullOrEmpty(result))
							{
								APEnvironment.Engine.MessageService.Error(result);
								ret = false;
							}
							updateVendorCodeMeter = true;
						}
					}
				}
			}
			if (packageInstallationInfo != null && packageInstallationInfo.PluginInfos != null)
			{
				foreach (IPluginInfo pi in packageInstallationInfo.PluginInfos)
				{
					PlugInName pluginName = new PlugInName(pi.PluginGuid, pi.PluginVersion);
					PlugInInformation pi1 = null;
					try
					{
						pi1 = ComponentManager.Singleton.PlugInCache.GetPlugInInformationFromCacheFile(pluginName);
					}
					catch (Exception exc)
					{
						APEnvironment.Engine.MessageService.Error(exc.Message);
						ret = false;
					}
					// Protection data is read as name, firm code, a second number and activation
					// URL. Entries 1 to 3 are read only when the first entry is CodeMeter, and a
					// missing entry or unparsable number lands in the catch and sets the result to
					// false.
					if (pi1 != null && pi1.LicenseProtectionData != null && pi1.LicenseProtectionData.Length > 0 && pi1.LicenseProtectionData[0] == "CodeMeter")
					{
						try
						{
							uint firmCode = uint.Parse(pi1.LicenseProtectionData[1]);
							// The value is discarded, but a non-numeric third entry still throws
							// into the catch.
							uint.Parse(pi1.LicenseProtectionData[2]);
							string activationUrl = pi1.LicenseProtectionData[3];
							if (!updateVendorCodeMeter)
							{
								var firmCodes = new HashSet<uint>();
								firmCodes.Add(firmCode);
								var result = CodeMeterDongle.Update(product.LicenseTicket, activationUrl, firmCodes, item.DongleInfo);
								if (!String.IsNullOrEmpty(result))
								{
									APEnvironment.Engine.MessageService.Error(result);
									ret = false;
								}
								updateVendorCodeMeter = true;
							}
							// Skips the failure below, which is reached by every plugin without
							// CodeMeter data, including one whose cache lookup threw.
							continue;
						}
						catch (Exception exc)
						{
							APEnvironment.Engine.MessageService.Error(exc.Message);
							ret = false;
							continue;
						}
					}
					ret = false;
				}
			}
			return ret;
		}

		#endregion

		#region EventHandler

		void _installButton_Click(object sender, EventArgs e)
		{
			try
			{
				if (InstallAndLicense())
				{
					// Disposes the dialog before the package manager opens, and only when all
					// products succeeded; otherwise the dialog stays open for another attempt.
					Dispose();
					DownloadManager.Instance().ShowPackageManager();
				}
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}

		void _refreshButton_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			ReadDongles();
			Cursor = Cursors.Default;
		}
		#endregion

		#region Designer

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(InstallAndLicenseDialog));
			_cancelButton = new Button();
			_installButton = new Button();
			_productListBox = new CheckedListBox();
			_installLabel1 = new Label();
			_dongleCombobox = new ComboBox();
			_dongleLabel = new Label();
			_refreshButton = new Button();
			SuspendLayout();
			//
			// _cancelButton
			//
			_cancelButton.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(_cancelButton, "_cancelButton");
			_cancelButton.Name = "_cancelButton";
			_cancelButton.UseVisualStyleBackColor = true;
			//
			// _installButton
			//
			resources.ApplyResources(_installButton, "_installButton");
			_installButton.Name = "_installButton";
			_installButton.UseVisualStyleBackColor = true;
			_installButton.Click += new EventHandler(_installButton_Click);
			//
			// _productListBox
			//
			_productListBox.FormattingEnabled = true;
			resources.ApplyResources(_productListBox, "_productListBox");
			_productListBox.Name = "_productListBox";
			//
			// _installLabel1
			//
			resources.ApplyResources(_installLabel1, "_installLabel1");
			_installLabel1.Name = "_installLabel1";
			//
			// _dongleCombobox
			//
			_dongleCombobox.DropDownStyle = ComboBoxStyle.DropDownList;
			_dongleCombobox.FormattingEnabled = true;
			resources.ApplyResources(_dongleCombobox, "_dongleCombobox");
			_dongleCombobox.Name = "_dongleCombobox";
			//
			// _dongleLabel
			//
			resources.ApplyResources(_dongleLabel, "_dongleLabel");
			_dongleLabel.Name = "_dongleLabel";
			//
			// _refreshButton
			//
			resources.ApplyResources(_refreshButton, "_refreshButton");
			_refreshButton.Name = "_refreshButton";
			_refreshButton.UseVisualStyleBackColor = true;
			_refreshButton.Click += new EventHandler(_refreshButton_Click);
			//
			// InstallAndLicenseDialog
			//
			AcceptButton = _installButton;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = _cancelButton;
			Controls.Add(_refreshButton);
			Controls.Add(_dongleLabel);
			Controls.Add(_dongleCombobox);
			Controls.Add(_installLabel1);
			Controls.Add(_productListBox);
			Controls.Add(_installButton);
			Controls.Add(_cancelButton);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "InstallAndLicenseDialog";
			ShowIcon = false;
			ShowInTaskbar = false;
			SizeGripStyle = SizeGripStyle.Hide;
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
