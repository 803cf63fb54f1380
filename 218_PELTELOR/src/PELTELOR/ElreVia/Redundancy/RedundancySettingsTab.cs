/*
 * Shows and edits the redundancy settings of the object supplied by the settings page: the standby
 * and sync wait times, the redundancy task name, the Profibus and EtherCAT flags, and four
 * EtherCAT adapter address strings. Reload copies the settings into the controls while _bInReload
 * is set, so the change handlers ignore those updates. Each handler compares its control with the
 * read-only object, and only when they differ does it ask for a modifiable object and write the
 * value straight into it. Save therefore has nothing to do. The browse buttons fill an adapter
 * dialog from an online device and put the chosen MAC address into the matching box.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Redundancy.Properties;
using System;
using PELTELOR.ElreVia.RedundancyObject;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Redundancy
{
	/// <summary>
	/// Serves as an editor page with online mode. Its identity comes from the fixed PageIdentifier,
	/// and its tab title comes from resources.
	/// </summary>
	public class RedundancySettingsTab : UserControl, IRedundancySettingsTab, IEditorPage, IRedundancySettingsTabAppearance, IEditorPageAppearance2, IEditorPageAppearance
	{
		/// <summary>
		/// This is the only link to the edited object. It hands out read-only or modifiable meta,
		/// redundancy and device objects, and the sync wait handler also calls its Reload after a
		/// failed write.
		/// </summary>
		private IRedundancySettingsPage _settingsPage;

		/// <summary>
		/// This flag is true only inside Reload. Every change handler returns at once while it is
		/// set, so filling the controls never writes back into the object or requests a modifiable
		/// copy.
		/// </summary>
		private bool _bInReload;

		/// <summary>
		/// Owns the tooltip, and Dispose disposes it.
		/// </summary>
		private IContainer components;

		private ToolTip _toolTip;

		private Label _ethercatSettingsLabel;

		private CheckBox _ethercatCheckBox;

		private Button _browseAdapterPlc2Button;

		private Button _browseAdapterPlc1Button;

		private CheckBox _profibusCheckBox;

		private Label _sourceAddressEthercatPlc2Label;

		private MaskedTextBox _sourceAddressEthercatPlc2MaskedTextBox;

		private MaskedTextBox _sourceAddressEthercatPlc1MaskedTextBox;

		private Label _sourceAddressEthercatPlc1Label;

		private Label _redTaskLabel;

		private TextBox _redTaskTextBox;

		private Label _timeoutLabel;

		private NumericUpDown _standbyWaitTimeNumericUpDown;

		private GroupBox _fieldbusSettingsGroupBox;

		private GroupBox _applicationGroupBox;

		private Button _browseAdapterPlc2SecondButton;

		private Label _sourceAddressEthercatPlc2SecondLabel;

		private MaskedTextBox _sourceAddressEthercatPlc2SecondMaskedTextBox;

		private Button _browseAdapterPlc1SecondButton;

		private Label _sourceAddressEthercatPlc1SecondLabel;

		private MaskedTextBox _sourceAddressEthercatPlc1SecondMaskedTextBox;

		private Label label1;

		private NumericUpDown _syncWaitTime;

		public string PageIdentifier => "CommonRedundancySettingsTab";

		public bool HasOnlineMode => true;

		public string PageName => Resources.CommonSettingsTabName;

		public Icon Icon => null;

		public Control Control => this;

		/// <summary>
		/// Only the position 536870912 is recognised, and it moves focus to the task-name box. The
		/// offset and length are ignored, and any other position returns false so that the caller
		/// can try elsewhere.
		/// </summary>
		internal bool TrySelect(long lPosition, int nOffset, int nLength)
		{
			if (lPosition == 536870912)
			{
				_redTaskTextBox.Focus();
				return true;
			}
			return false;
		}

		/// <summary>
		/// InitializeComponent must run first, because the lines after it change the designer's
		/// controls.
		/// </summary>
		public RedundancySettingsTab(IRedundancySettingsPage settingsPage)
		{
			InitializeComponent();
			// Raises both upper limits from the designer's 1000 to 2147483. The standby minimum of
			// 10 set in InitializeComponent stays in place.
			_standbyWaitTimeNumericUpDown.Maximum = 2147483m;
			_syncWaitTime.Maximum = 2147483m;
			_settingsPage = settingsPage;
			// The tooltip is attached to every child control of each spinner, so it also shows
			// over the inner edit area and the arrow buttons.
			foreach (Control control in _standbyWaitTimeNumericUpDown.Controls)
			{
				_toolTip.SetToolTip(control, Resources.ToolTipTextStandbyWaitTime);
			}
			foreach (Control control2 in _syncWaitTime.Controls)
			{
				_toolTip.SetToolTip(control2, Resources.ToolTipTextSyncWaitTime);
			}
		}

		/// <summary>
		/// Returns without touching the controls when the meta object is null or is not a
		/// redundancy object. The try/finally clears _bInReload even if a step throws, so later
		/// user edits are not silently dropped.
		/// </summary>
		public void Reload()
		{
			_bInReload = true;
			try
			{
				IMetaObject metaObject = _settingsPage.GetMetaObject(bToBeModified: false);
				if (metaObject != null && metaObject.Object is IRedundancyObject)
				{
					IRedundancyObject redundancyObject = metaObject.Object as IRedundancyObject;
					// Setting a control here raises its change event. The handler sees _bInReload
					// and returns, so nothing is written back.
					_standbyWaitTimeNumericUpDown.Text = redundancyObject.Settings.StandbyWaitTime.ToString();
					_redTaskTextBox.Text = redundancyObject.Settings.RedundancyTaskName;
					_profibusCheckBox.Checked = redundancyObject.Settings.Profibus;
					_ethercatCheckBox.Checked = redundancyObject.Settings.Ethercat;
					_sourceAddressEthercatPlc1MaskedTextBox.Text = redundancyObject.Settings.EthercatNICSettingPlc1;
					_sourceAddressEthercatPlc2MaskedTextBox.Text = redundancyObject.Settings.EthercatNICSettingPlc2;
					// The second adapter addresses exist only on settings that implement
					// IRedundancySettings4. Without it, those two boxes keep whatever text they
					// already had.
					if (redundancyObject.Settings is IRedundancySettings4)
					{
						IRedundancySettings4 redundancySettings = redundancyObject.Settings as IRedundancySettings4;
						_sourceAddressEthercatPlc1SecondMaskedTextBox.Text = redundancySettings.EthercatNICSettingPlc1Redundancy;
						_sourceAddressEthercatPlc2SecondMaskedTextBox.Text = redundancySettings.EthercatNICSettingPlc2Redundancy;
					}
					if (redundancyObject.Settings is IRedundancySettings5)
					{
						IRedundancySettings5 redundancySettings2 = redundancyObject.Settings as IRedundancySettings5;
						// Assigning a Value outside the spinner's Minimum..Maximum throws
						// ArgumentOutOfRangeException. The finally block still resets the flag.
						_syncWaitTime.Value = redundancySettings2.SyncWaitTime;
					}
					// Enabled state follows the stored EtherCAT flag. The same thirteen controls
					// are toggled in OnEthercatCheckBoxCheckedChanged, which is skipped during
					// reload, so the two lists must be kept in step.
					_ethercatSettingsLabel.Enabled = redundancyObject.Settings.Ethercat;
					_sourceAddressEthercatPlc1Label.Enabled = redundancyObject.Settings.Ethercat;
					_sourceAddressEthercatPlc1MaskedTextBox.Enabled = redundancyObject.Settings.Ethercat;
					_sourceAddressEthercatPlc2Label.Enabled = redundancyObject.Settings.Ethercat;
					_sourceAddressEthercatPlc2MaskedTextBox.Enabled = redundancyObject.Settings.Ethercat;
					_browseAdapterPlc1Button.Enabled = redundancyObject.Settings.Ethercat;
					_browseAdapterPlc2Button.Enabled = redundancyObject.Settings.Ethercat;
					_sourceAddressEthercatPlc1SecondLabel.Enabled = redundancyObject.Settings.Ethercat;
					_sourceAddressEthercatPlc1SecondMaskedTextBox.Enabled = redundancyObject.Settings.Ethercat;
					_sourceAddressEthercatPlc2SecondLabel.Enabled = redundancyObject.Settings.Ethercat;
					_sourceAddressEthercatPlc2SecondMaskedTextBox.Enabled = redundancyObject.Settings.Ethercat;
					_browseAdapterPlc1SecondButton.Enabled = redundancyObject.Settings.Ethercat;
					_browseAdapterPlc2SecondButton.Enabled = redundancyObject.Settings.Ethercat;
				}
			}
			finally
			{
				_bInReload = false;
			}
		}

		/// <summary>
		/// Empty because every handler writes its value into the object as soon as the control
		/// changes. bCommit is not used.
		/// </summary>
		public void Save(bool bCommit)
		{
		}

		/// <summary>
		/// Reads the read-only object first and requests a modifiable one only when the text really
		/// differs.
		/// </summary>
		private void OnRedundancyTaskTextBoxTextChanged(object sender, EventArgs e)
		{
			if (_bInReload)
			{
				return;
			}
			IMetaObject metaObject = _settingsPage.GetMetaObject(bToBeModified: false);
			if (!(metaObject.Object is IRedundancyObject))
			{
				return;
			}
			IRedundancyObject redundancyObject = metaObject.Object as IRedundancyObject;
			if (!redundancyObject.Settings.RedundancyTaskName.Equals(_redTaskTextBox.Text))
			{
				metaObject = _settingsPage.GetMetaObject(bToBeModified: true);
				if (metaObject != null)
				{
					IRedundancyObject redundancyObject2 = metaObject.Object as IRedundancyObject;
					// The modifiable meta object carries no redundancy object, so the box is reset
					// to the stored name. That reset raises this handler again, but the texts now
					// match and it stops. If the modifiable meta object is null, the box keeps the
					// typed text.
					if (redundancyObject2 == null)
					{
						_redTaskTextBox.Text = redundancyObject.Settings.RedundancyTaskName;
					}
					else
					{
						redundancyObject2.Settings.RedundancyTaskName = _redTaskTextBox.Text;
					}
				}
			}
		}

		private void OnStandbyWaitTimeValueChanged(object sender, EventArgs e)
		{
			if (_bInReload)
			{
				return;
			}
			IMetaObject metaObject = _settingsPage.GetMetaObject(bToBeModified: false);
			if (!(metaObject.Object is IRedundancyObject))
			{
				return;
			}
			IRedundancyObject redundancyObject = metaObject.Object as IRedundancyObject;
			// The stored value is converted to decimal for the comparison. For example, a stored
			// 30 with the spinner at 30 writes nothing.
			if ((decimal)redundancyObject.Settings.StandbyWaitTime != _standbyWaitTimeNumericUpDown.Value)
			{
				metaObject = _settingsPage.GetMetaObject(bToBeModified: true);
				if (metaObject != null)
				{
					IRedundancyObject redundancyObject2 = metaObject.Object as IRedundancyObject;
					if (redundancyObject2 == null)
					{
						_standbyWaitTimeNumericUpDown.Value = redundancyObject.Settings.StandbyWaitTime;
					}
					else
					{
						// Convert.ToUInt32 rounds a decimal to the nearest integer (ties to even)
						// and throws for values outside the uint range.
						redundancyObject2.Settings.StandbyWaitTime = Convert.ToUInt32(_standbyWaitTimeNumericUpDown.Value);
					}
				}
			}
		}

		private void OnKeyPress(object sender, KeyPressEventArgs e)
		{
			if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
			{
				e.Handled = true;
			}
		}

		private void OnSourceAddressEthercatMaskedTextBoxKeyPress(object sender, KeyPressEventArgs e)
		{
			if (!char.IsDigit(e.KeyChar) && e.KeyChar != 'a' && e.KeyChar != 'A' && e.KeyChar != 'b' && e.KeyChar != 'B' && e.KeyChar != 'c' && e.KeyChar != 'C' && e.KeyChar != 'd' && e.KeyChar != 'D' && e.KeyChar != 'e' && e.KeyChar != 'E' && e.KeyChar != 'f' && e.KeyChar != 'F')
			{
				e.Handled = true;
			}
		}

		private void OnProfibusCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			if (_bInReload)
			{
				return;
			}
			IMetaObject metaObject = _settingsPage.GetMetaObject(bToBeModified: false);
			if (!(metaObject.Object is IRedundancyObject))
			{
				return;
			}
			IRedundancyObject redundancyObject = metaObject.Object as IRedundancyObject;
			// Unlike the other handlers, there is no branch that restores the check box. A
			// modifiable object is assumed to hold a redundancy object whenever the meta object is
			// non-null.
			if (_profibusCheckBox.Checked != redundancyObject.Settings.Profibus)
			{
				metaObject = _settingsPage.GetMetaObject(bToBeModified: true);
				if (metaObject != null)
				{
					(metaObject.Object as IRedundancyObject).Settings.Profibus = _profibusCheckBox.Checked;
				}
			}
		}

		private void OnEthercatCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			if (_bInReload)
			{
				return;
			}
			// Control enabling is updated before any object access. The boxes therefore follow the
			// check box even when the object is not a redundancy object or cannot be modified.
			_ethercatSettingsLabel.Enabled = _ethercatCheckBox.Checked;
			_sourceAddressEthercatPlc1Label.Enabled = _ethercatCheckBox.Checked;
			_sourceAddressEthercatPlc1MaskedTextBox.Enabled = _ethercatCheckBox.Checked;
			_sourceAddressEthercatPlc2Label.Enabled = _ethercatCheckBox.Checked;
			_sourceAddressEthercatPlc2MaskedTextBox.Enabled = _ethercatCheckBox.Checked;
			_browseAdapterPlc1Button.Enabled = _ethercatCheckBox.Checked;
			_browseAdapterPlc2Button.Enabled = _ethercatCheckBox.Checked;
			_sourceAddressEthercatPlc1SecondLabel.Enabled = _ethercatCheckBox.Checked;
			_sourceAddressEthercatPlc1SecondMaskedTextBox.Enabled = _ethercatCheckBox.Checked;
			_sourceAddressEthercatPlc2SecondLabel.Enabled = _ethercatCheckBox.Checked;
			_sourceAddressEthercatPlc2SecondMaskedTextBox.Enabled = _ethercatCheckBox.Checked;
			_browseAdapterPlc1SecondButton.Enabled = _ethercatCheckBox.Checked;
			_browseAdapterPlc2SecondButton.Enabled = _ethercatCheckBox.Checked;
			IMetaObject metaObject = _settingsPage.GetMetaObject(bToBeModified: false);
			if (!(metaObject.Object is IRedundancyObject))
			{
				return;
			}
			IRedundancyObject redundancyObject = metaObject.Object as IRedundancyObject;
			if (_ethercatCheckBox.Checked != redundancyObject.Settings.Ethercat)
			{
				metaObject = _settingsPage.GetMetaObject(bToBeModified: true);
				if (metaObject != null)
				{
					(metaObject.Object as IRedundancyObject).Settings.Ethercat = _ethercatCheckBox.Checked;
				}
			}
		}

		private void OnSourceAddressEthercatPlc1TextChanged(object sender, EventArgs e)
		{
			if (_bInReload)
			{
				return;
			}
			IMetaObject metaObject = _settingsPage.GetMetaObject(bToBeModified: false);
			if (!(metaObject.Object is IRedundancyObject))
			{
				return;
			}
			IRedundancyObject redundancyObject = metaObject.Object as IRedundancyObject;
			// The comparison uses the box text with its mask literals, but the stored value has
			// hyphens removed. Because of that, a hyphenated text differs from the stored value
			// and is written again on each change.
			if (_sourceAddressEthercatPlc1MaskedTextBox.Text != redundancyObject.Settings.EthercatNICSettingPlc1)
			{
				metaObject = _settingsPage.GetMetaObject(bToBeModified: true);
				if (metaObject != null)
				{
					IRedundancyObject redundancyObject2 = metaObject.Object as IRedundancyObject;
					if (redundancyObject2 == null)
					{
						_sourceAddressEthercatPlc1MaskedTextBox.Text = redundancyObject.Settings.EthercatNICSettingPlc1;
					}
					else
					{
						// Only hyphens are stripped. For example, a box text of 00-11-22-33-44-55
						// is stored as 001122334455, and any other literal or prompt characters
						// stay in the string.
						redundancyObject2.Settings.EthercatNICSettingPlc1 = _sourceAddressEthercatPlc1MaskedTextBox.Text.Replace("-", string.Empty);
					}
				}
			}
		}

		private void OnSourceAddressEthercatPlc2TextChanged(object sender, EventArgs e)
		{
			if (_bInReload)
			{
				return;
			}
			// Uses GetRedundancyObject directly instead of the meta object. Here, a null
			// modifiable result reverts the box, whereas in the PLC1 handler a null meta object
			// leaves the text unchanged.
			IRedundancyObject redundancyObject = _settingsPage.GetRedundancyObject(bToBeModified: false);
			if (_sourceAddressEthercatPlc2MaskedTextBox.Text != redundancyObject.Settings.EthercatNICSettingPlc2)
			{
				IRedundancyObject redundancyObject2 = _settingsPage.GetRedundancyObject(bToBeModified: true);
				if (redundancyObject2 == null)
				{
					_sourceAddressEthercatPlc2MaskedTextBox.Text = redundancyObject.Settings.EthercatNICSettingPlc2;
				}
				else
				{
					redundancyObject2.Settings.EthercatNICSettingPlc2 = _sourceAddressEthercatPlc2MaskedTextBox.Text.Replace("-", string.Empty);
				}
			}
		}

		private void OnBrowseAdapterPlc1ButtonClick(object sender, EventArgs e)
		{
			// Assigning the result raises TextChanged, and that event is what stores the address.
			// If the dialog is cancelled, the unchanged text is assigned and nothing is written.
			_sourceAddressEthercatPlc1MaskedTextBox.Text = BrowseMacAddress(true, _sourceAddressEthercatPlc1MaskedTextBox.Text);
		}

		private void OnBrowseAdapterPlc2ButtonClick(object sender, EventArgs e)
		{
			_sourceAddressEthercatPlc2MaskedTextBox.Text = BrowseMacAddress(false, _sourceAddressEthercatPlc2MaskedTextBox.Text);
		}

		/// <summary>
		/// Returns stCurrSetMac unless the dialog ends with OK and has a selected adapter. Every
		/// exception is reported through the message service, and the current text is returned.
		/// </summary>
		private string BrowseMacAddress(bool bPlc1, string stCurrSetMac)
		{
			string text = stCurrSetMac;
			try
			{
				SelectNetworkAdapterDialog selectNetworkAdapterDialog = new SelectNetworkAdapterDialog();
				IMetaObject metaObject = _settingsPage.GetMetaObject(bToBeModified: false);
				IMetaObject metaObject2 = null;
				// For PLC1, the device is found from the tree above the redundancy object. For
				// PLC2, it is the device object the settings page supplies.
				if (bPlc1)
				{
					IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ObjectGuid);
					// Walks up the parents until an ancestor whose type is a PLC logic object is
					// found. It then loads that ancestor's own parent for reading. If the root is
					// reached first, metaObject2 stays null and no dialog is shown.
					while (metaObjectStub.ParentObjectGuid != Guid.Empty)
					{
						metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObjectStub.ParentObjectGuid);
						if (typeof(IPlcLogicObject).IsAssignableFrom(metaObjectStub.ObjectType))
						{
							metaObject2 = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObjectStub.ParentObjectGuid);
							break;
						}
					}
				}
				else
				{
					metaObject2 = _settingsPage.GetDeviceObject(bToBeModified: false).MetaObject;
				}
				// Only device objects are browsed. Any other object, or none, returns the current
				// text without showing the dialog.
				if (metaObject2 != null && metaObject2.Object is IDeviceObject)
				{
					// A null online device also skips the dialog. Exceptions from the adapter
					// query fall through to the handlers below.
					IOnlineDevice onlineDevice = APEnvironment.OnlineMgr.CreateOnlineDevice(metaObject2.ObjectGuid);
					if (onlineDevice != null)
					{
						NetworkAdapter[] adapters = SettingsHelper.GetAdapters(onlineDevice);
						foreach (NetworkAdapter adapter in adapters)
						{
							selectNetworkAdapterDialog.AddAdapter(adapter);
						}
						if (selectNetworkAdapterDialog.ShowDialog(this) == DialogResult.OK && selectNetworkAdapterDialog.GetSelectedAdapter() != null)
						{
							text = selectNetworkAdapterDialog.GetSelectedAdapter().MacAddress;
						}
					}
				}
			}
			catch (DeviceNotConnectedException ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "ErrorBrowseMacAddress");
			}
			catch (InvalidOnlineConfigException ex2)
			{
				APEnvironment.MessageService.Error(ex2.Message, "ErrorBrowseMacAddress");
			}
			catch (EndOfBufferException)
			{
				// Here a text from resources is shown instead of the exception message. The
				// general catch below reports the message of any other exception.
				APEnvironment.MessageService.Error(Resources.ErrorGettingAdapters, "ErrorBrowseMacAddress");
			}
			catch (Exception ex4)
			{
				APEnvironment.MessageService.Error(ex4.Message, "ErrorBrowseMacAddress");
			}
			return text;
		}

		/// <summary>
		/// Same PLC1 ancestor lookup as the first browse button, but the result goes into the
		/// second address box.
		/// </summary>
		private void _browseAdapterPlc1SecondButton_Click(object sender, EventArgs e)
		{
			_sourceAddressEthercatPlc1SecondMaskedTextBox.Text = BrowseMacAddress(true, _sourceAddressEthercatPlc1SecondMaskedTextBox.Text);
		}

		/// <summary>
		/// Same PLC2 device lookup as the first browse button, but the result goes into the second
		/// address box.
		/// </summary>
		private void _browseAdapterPlc2SecondButton_Click(object sender, EventArgs e)
		{
			_sourceAddressEthercatPlc2SecondMaskedTextBox.Text = BrowseMacAddress(false, _sourceAddressEthercatPlc2SecondMaskedTextBox.Text);
		}

		private void _sourceAddressEthercatPlc1SecondMaskedTextBox_TextChanged(object sender, EventArgs e)
		{
			if (_bInReload)
			{
				return;
			}
			IRedundancyObject redundancyObject = _settingsPage.GetRedundancyObject(bToBeModified: false);
			// If the settings lack IRedundancySettings4, edits are ignored and the box simply
			// keeps the typed text. The write below casts the modifiable copy's settings to the
			// same interface.
			if (redundancyObject.Settings is IRedundancySettings4)
			{
				IRedundancySettings4 redundancySettings = redundancyObject.Settings as IRedundancySettings4;
				if (_sourceAddressEthercatPlc1SecondMaskedTextBox.Text != redundancySettings.EthercatNICSettingPlc1Redundancy)
				{
					IRedundancyObject redundancyObject2 = _settingsPage.GetRedundancyObject(bToBeModified: true);
					if (redundancyObject2 == null)
					{
						_sourceAddressEthercatPlc1SecondMaskedTextBox.Text = redundancySettings.EthercatNICSettingPlc1Redundancy;
					}
					else
					{
						((IRedundancySettings4)redundancyObject2.Settings).EthercatNICSettingPlc1Redundancy = _sourceAddressEthercatPlc1SecondMaskedTextBox.Text.Replace("-", string.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Mirrors the PLC1 second-address handler for the PLC2 second address, with the same
		/// hyphen stripping and revert-on-null behaviour.
		/// </summary>
		private void _sourceAddressEthercatPlc2SecondMaskedTextBox_TextChanged(object sender, EventArgs e)
		{
			if (_bInReload)
			{
				return;
			}
			IRedundancyObject redundancyObject = _settingsPage.GetRedundancyObject(bToBeModified: false);
			if (redundancyObject.Settings is IRedundancySettings4)
			{
				IRedundancySettings4 redundancySettings = redundancyObject.Settings as IRedundancySettings4;
				if (_sourceAddressEthercatPlc2SecondMaskedTextBox.Text != redundancySettings.EthercatNICSettingPlc2Redundancy)
				{
					IRedundancyObject redundancyObject2 = _settingsPage.GetRedundancyObject(bToBeModified: true);
					if (redundancyObject2 == null)
					{
						_sourceAddressEthercatPlc2SecondMaskedTextBox.Text = redundancySettings.EthercatNICSettingPlc2Redundancy;
					}
					else
					{
						((IRedundancySettings4)redundancyObject2.Settings).EthercatNICSettingPlc2Redundancy = _sourceAddressEthercatPlc2SecondMaskedTextBox.Text.Replace("-", string.Empty);
					}
				}
			}
		}

		private void _syncWaitTime_ValueChanged(object sender, EventArgs e)
		{
			if (!_bInReload)
			{
				IMetaObject metaObject = _settingsPage.GetMetaObject(bToBeModified: false);
				// Proceeds only when the object is a redundancy object, its settings implement
				// IRedundancySettings5, and the stored sync wait time differs from the spinner
				// value.
				if (metaObject.Object is IRedundancyObject && (metaObject.Object as IRedundancyObject) is IRedundancyObject redundancyObject && redundancyObject.Settings is IRedundancySettings5 {SyncWaitTime: var syncWaitTime} && syncWaitTime != _syncWaitTime.Value)
				{
					try
					{
						metaObject = _settingsPage.GetMetaObject(bToBeModified: true);
						((IRedundancySettings5)(metaObject.Object as IRedundancyObject).Settings).SyncWaitTime = Convert.ToUInt32(_syncWaitTime.Value);
					}
					catch
					{
						// Any failure during the write, such as an unmodifiable object or an
						// invalid cast, makes the settings page reload instead of leaving a
						// half-applied change.
						_settingsPage.Reload();
					}
				}
			}
		}

		/// <summary>
		/// Disposes the components container, and with it the tooltip, before the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls and applies their texts and layout from resources. It also wires
		/// every handler, so Text or Value changes made by Reload raise those handlers. The
		/// designer limits set here (standby 10..1000, default 30; sync wait up to 1000) are
		/// widened by the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELTELOR.ElreVia.Redundancy.RedundancySettingsTab));
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._ethercatSettingsLabel = new System.Windows.Forms.Label();
			this._ethercatCheckBox = new System.Windows.Forms.CheckBox();
			this._browseAdapterPlc2Button = new System.Windows.Forms.Button();
			this._browseAdapterPlc1Button = new System.Windows.Forms.Button();
			this._profibusCheckBox = new System.Windows.Forms.CheckBox();
			this._sourceAddressEthercatPlc2Label = new System.Windows.Forms.Label();
			this._sourceAddressEthercatPlc2MaskedTextBox = new System.Windows.Forms.MaskedTextBox();
			this._sourceAddressEthercatPlc1MaskedTextBox = new System.Windows.Forms.MaskedTextBox();
			this._sourceAddressEthercatPlc1Label = new System.Windows.Forms.Label();
			this._redTaskLabel = new System.Windows.Forms.Label();
			this._redTaskTextBox = new System.Windows.Forms.TextBox();
			this._timeoutLabel = new System.Windows.Forms.Label();
			this._standbyWaitTimeNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this._fieldbusSettingsGroupBox = new System.Windows.Forms.GroupBox();
			this._browseAdapterPlc2SecondButton = new System.Windows.Forms.Button();
			this._sourceAddressEthercatPlc2SecondLabel = new System.Windows.Forms.Label();
			this._sourceAddressEthercatPlc2SecondMaskedTextBox = new System.Windows.Forms.MaskedTextBox();
			this._browseAdapterPlc1SecondButton = new System.Windows.Forms.Button();
			this._sourceAddressEthercatPlc1SecondLabel = new System.Windows.Forms.Label();
			this._sourceAddressEthercatPlc1SecondMaskedTextBox = new System.Windows.Forms.MaskedTextBox();
			this._applicationGroupBox = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this._syncWaitTime = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this._standbyWaitTimeNumericUpDown)).BeginInit();
			this._fieldbusSettingsGroupBox.SuspendLayout();
			this._applicationGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._syncWaitTime)).BeginInit();
			this.SuspendLayout();
			resources.ApplyResources(this._ethercatSettingsLabel, "_ethercatSettingsLabel");
			this._ethercatSettingsLabel.Name = "_ethercatSettingsLabel";
			resources.ApplyResources(this._ethercatCheckBox, "_ethercatCheckBox");
			this._ethercatCheckBox.Name = "_ethercatCheckBox";
			this._ethercatCheckBox.UseVisualStyleBackColor = true;
			this._ethercatCheckBox.CheckedChanged += new System.EventHandler(this.OnEthercatCheckBoxCheckedChanged);
			resources.ApplyResources(this._browseAdapterPlc2Button, "_browseAdapterPlc2Button");
			this._browseAdapterPlc2Button.Name = "_browseAdapterPlc2Button";
			this._browseAdapterPlc2Button.UseVisualStyleBackColor = true;
			this._browseAdapterPlc2Button.Click += new System.EventHandler(this.OnBrowseAdapterPlc2ButtonClick);
			resources.ApplyResources(this._browseAdapterPlc1Button, "_browseAdapterPlc1Button");
			this._browseAdapterPlc1Button.Name = "_browseAdapterPlc1Button";
			this._browseAdapterPlc1Button.UseVisualStyleBackColor = true;
			this._browseAdapterPlc1Button.Click += new System.EventHandler(this.OnBrowseAdapterPlc1ButtonClick);
			resources.ApplyResources(this._profibusCheckBox, "_profibusCheckBox");
			this._profibusCheckBox.Name = "_profibusCheckBox";
			this._profibusCheckBox.UseVisualStyleBackColor = true;
			this._profibusCheckBox.CheckedChanged += new System.EventHandler(this.OnProfibusCheckBoxCheckedChanged);
			resources.ApplyResources(this._sourceAddressEthercatPlc2Label, "_sourceAddressEthercatPlc2Label");
			this._sourceAddressEthercatPlc2Label.Name = "_sourceAddressEthercatPlc2Label";
			this._sourceAddressEthercatPlc2MaskedTextBox.AsciiOnly = true;
			this._sourceAddressEthercatPlc2MaskedTextBox.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
			resources.ApplyResources(this._sourceAddressEthercatPlc2MaskedTextBox, "_sourceAddressEthercatPlc2MaskedTextBox");
			this._sourceAddressEthercatPlc2MaskedTextBox.Name = "_sourceAddressEthercatPlc2MaskedTextBox";
			this._sourceAddressEthercatPlc2MaskedTextBox.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
			this._sourceAddressEthercatPlc2MaskedTextBox.TextChanged += new System.EventHandler(this.OnSourceAddressEthercatPlc2TextChanged);
			this._sourceAddressEthercatPlc1MaskedTextBox.AsciiOnly = true;
			this._sourceAddressEthercatPlc1MaskedTextBox.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
			resources.ApplyResources(this._sourceAddressEthercatPlc1MaskedTextBox, "_sourceAddressEthercatPlc1MaskedTextBox");
			this._sourceAddressEthercatPlc1MaskedTextBox.Name = "_sourceAddressEthercatPlc1MaskedTextBox";
			this._sourceAddressEthercatPlc1MaskedTextBox.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
			this._sourceAddressEthercatPlc1MaskedTextBox.TextChanged += new System.EventHandler(this.OnSourceAddressEthercatPlc1TextChanged);
			resources.ApplyResources(this._sourceAddressEthercatPlc1Label, "_sourceAddressEthercatPlc1Label");
			this._sourceAddressEthercatPlc1Label.Name = "_sourceAddressEthercatPlc1Label";
			resources.ApplyResources(this._redTaskLabel, "_redTaskLabel");
			this._redTaskLabel.Name = "_redTaskLabel";
			resources.ApplyResources(this._redTaskTextBox, "_redTaskTextBox");
			this._redTaskTextBox.Name = "_redTaskTextBox";
			this._redTaskTextBox.TextChanged += new System.EventHandler(this.OnRedundancyTaskTextBoxTextChanged);
			resources.ApplyResources(this._timeoutLabel, "_timeoutLabel");
			this._timeoutLabel.Name = "_timeoutLabel";
			resources.ApplyResources(this._standbyWaitTimeNumericUpDown, "_standbyWaitTimeNumericUpDown");
			this._standbyWaitTimeNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this._standbyWaitTimeNumericUpDown.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this._standbyWaitTimeNumericUpDown.Name = "_standbyWaitTimeNumericUpDown";
			this._standbyWaitTimeNumericUpDown.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
			this._standbyWaitTimeNumericUpDown.ValueChanged += new System.EventHandler(this.OnStandbyWaitTimeValueChanged);
			this._fieldbusSettingsGroupBox.Controls.Add(this._browseAdapterPlc2SecondButton);
			this._fieldbusSettingsGroupBox.Controls.Add(this._sourceAddressEthercatPlc2SecondLabel);
			this._fieldbusSettingsGroupBox.Controls.Add(this._sourceAddressEthercatPlc2SecondMaskedTextBox);
			this._fieldbusSettingsGroupBox.Controls.Add(this._browseAdapterPlc1SecondButton);
			this._fieldbusSettingsGroupBox.Controls.Add(this._sourceAddressEthercatPlc1SecondLabel);
			this._fieldbusSettingsGroupBox.Controls.Add(this._sourceAddressEthercatPlc1SecondMaskedTextBox);
			this._fieldbusSettingsGroupBox.Controls.Add(this._ethercatSettingsLabel);
			this._fieldbusSettingsGroupBox.Controls.Add(this._ethercatCheckBox);
			this._fieldbusSettingsGroupBox.Controls.Add(this._browseAdapterPlc2Button);
			this._fieldbusSettingsGroupBox.Controls.Add(this._browseAdapterPlc1Button);
			this._fieldbusSettingsGroupBox.Controls.Add(this._sourceAddressEthercatPlc1Label);
			this._fieldbusSettingsGroupBox.Controls.Add(this._profibusCheckBox);
			this._fieldbusSettingsGroupBox.Controls.Add(this._sourceAddressEthercatPlc1MaskedTextBox);
			this._fieldbusSettingsGroupBox.Controls.Add(this._sourceAddressEthercatPlc2Label);
			this._fieldbusSettingsGroupBox.Controls.Add(this._sourceAddressEthercatPlc2MaskedTextBox);
			resources.ApplyResources(this._fieldbusSettingsGroupBox, "_fieldbusSettingsGroupBox");
			this._fieldbusSettingsGroupBox.Name = "_fieldbusSettingsGroupBox";
			this._fieldbusSettingsGroupBox.TabStop = false;
			resources.ApplyResources(this._browseAdapterPlc2SecondButton, "_browseAdapterPlc2SecondButton");
			this._browseAdapterPlc2SecondButton.Name = "_browseAdapterPlc2SecondButton";
			this._browseAdapterPlc2SecondButton.UseVisualStyleBackColor = true;
			this._browseAdapterPlc2SecondButton.Click += new System.EventHandler(this._browseAdapterPlc2SecondButton_Click);
			resources.ApplyResources(this._sourceAddressEthercatPlc2SecondLabel, "_sourceAddressEthercatPlc2SecondLabel");
			this._sourceAddressEthercatPlc2SecondLabel.Name = "_sourceAddressEthercatPlc2SecondLabel";
			this._sourceAddressEthercatPlc2SecondMaskedTextBox.AsciiOnly = true;
			this._sourceAddressEthercatPlc2SecondMaskedTextBox.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
			resources.ApplyResources(this._sourceAddressEthercatPlc2SecondMaskedTextBox, "_sourceAddressEthercatPlc2SecondMaskedTextBox");
			this._sourceAddressEthercatPlc2SecondMaskedTextBox.Name = "_sourceAddressEthercatPlc2SecondMaskedTextBox";
			this._sourceAddressEthercatPlc2SecondMaskedTextBox.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
			this._sourceAddressEthercatPlc2SecondMaskedTextBox.TextChanged += new System.EventHandler(this._sourceAddressEthercatPlc2SecondMaskedTextBox_TextChanged);
			resources.ApplyResources(this._browseAdapterPlc1SecondButton, "_browseAdapterPlc1SecondButton");
			this._browseAdapterPlc1SecondButton.Name = "_browseAdapterPlc1SecondButton";
			this._browseAdapterPlc1SecondButton.UseVisualStyleBackColor = true;
			this._browseAdapterPlc1SecondButton.Click += new System.EventHandler(this._browseAdapterPlc1SecondButton_Click);
			resources.ApplyResources(this._sourceAddressEthercatPlc1SecondLabel, "_sourceAddressEthercatPlc1SecondLabel");
			this._sourceAddressEthercatPlc1SecondLabel.Name = "_sourceAddressEthercatPlc1SecondLabel";
			this._sourceAddressEthercatPlc1SecondMaskedTextBox.AsciiOnly = true;
			this._sourceAddressEthercatPlc1SecondMaskedTextBox.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
			resources.ApplyResources(this._sourceAddressEthercatPlc1SecondMaskedTextBox, "_sourceAddressEthercatPlc1SecondMaskedTextBox");
			this._sourceAddressEthercatPlc1SecondMaskedTextBox.Name = "_sourceAddressEthercatPlc1SecondMaskedTextBox";
			this._sourceAddressEthercatPlc1SecondMaskedTextBox.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
			this._sourceAddressEthercatPlc1SecondMaskedTextBox.TextChanged += new System.EventHandler(this._sourceAddressEthercatPlc1SecondMaskedTextBox_TextChanged);
			this._applicationGroupBox.Controls.Add(this.label1);
			this._applicationGroupBox.Controls.Add(this._syncWaitTime);
			this._applicationGroupBox.Controls.Add(this._timeoutLabel);
			this._applicationGroupBox.Controls.Add(this._standbyWaitTimeNumericUpDown);
			this._applicationGroupBox.Controls.Add(this._redTaskLabel);
			this._applicationGroupBox.Controls.Add(this._redTaskTextBox);
			resources.ApplyResources(this._applicationGroupBox, "_applicationGroupBox");
			this._applicationGroupBox.Name = "_applicationGroupBox";
			this._applicationGroupBox.TabStop = false;
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			resources.ApplyResources(this._syncWaitTime, "_syncWaitTime");
			this._syncWaitTime.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this._syncWaitTime.Name = "_syncWaitTime";
			this._syncWaitTime.ValueChanged += new System.EventHandler(this._syncWaitTime_ValueChanged);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._applicationGroupBox);
			this.Controls.Add(this._fieldbusSettingsGroupBox);
			this.Name = "RedundancySettingsTab";
			((System.ComponentModel.ISupportInitialize)(this._standbyWaitTimeNumericUpDown)).EndInit();
			this._fieldbusSettingsGroupBox.ResumeLayout(false);
			this._fieldbusSettingsGroupBox.PerformLayout();
			this._applicationGroupBox.ResumeLayout(false);
			this._applicationGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._syncWaitTime)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
