/*
 * Shows and edits the first redundancy link's settings: an IP address for each of two controllers,
 * a port, and a MAC address for each controller. Reload copies the redundancy object's settings
 * into the controls while _bInReload is set, so the change handlers fired by those assignments do
 * nothing. Afterwards, each change handler compares the control with a read-only copy of the
 * object and asks the settings page for a writable object only when the value differs, then writes
 * the new value there. Save has an empty body, because edits are written as they happen. The
 * browse buttons fill a MAC box from an adapter picked in a dialog, and the get-adapter buttons
 * fill an IP control with an adapter's address.
 */
using System;
using PELTELOR.ElreVia.RedundancyObject;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LogicObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.HardwareDescription;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Redundancy
{
	public partial class RedundancyConnectionMixSettingsTab : System.Windows.Forms.UserControl, IRedundancySettingsTab, IEditorPage, IRedundancySettingsTabAppearance, IEditorPageAppearance2, IEditorPageAppearance
	{
		/// <summary>
		/// Value returned by PageIdentifier; it is internal static, so other code in the assembly
		/// can name this tab without an instance.
		/// </summary>
		internal static String PAGE_IDENTIFIER = "RedundancyConnectionMixSettingsTab";

		private IRedundancySettingsPage _settingsPage;

		/// <summary>
		/// Set only for the duration of Reload, so text assignments made there are not mistaken for
		/// user edits and written back to the object.
		/// </summary>
		private bool _bInReload = false;

		public RedundancyConnectionMixSettingsTab(IRedundancySettingsPage settingsPage)
		{
			InitializeComponent();
			_settingsPage = settingsPage;
		}

		#region IRedundancySettingsTab Members

		public String PageIdentifier
		{
			get{ return PAGE_IDENTIFIER; }
		}

		public bool HasOnlineMode
		{
			get{ return true; }
		}

		public String PageName
		{
			get{ return Properties.Resources.RedundancyConnectionEthernetSettingsTabName; }
		}

		public Icon Icon
		{
			get{ return null; }
		}

		public System.Windows.Forms.Control Control
		{
			get{ return this; }
		}

		public void Reload()
		{
			_bInReload = true;
			// The finally block clears the flag even if reading the object throws, so later user
			// edits are not ignored.
			try
			{
				IRedundancyObject ro = _settingsPage.GetRedundancyObject(false);
				if (ro.Settings.IpAddressPlc1FirstLink != string.Empty)
				{
					_ipAddressPlc1Control.Text = ro.Settings.IpAddressPlc1FirstLink;
				}
				else
				{
					_ipAddressPlc1Control.Text = "0.0.0.0";
				}
				if (ro.Settings.IpAddressPlc2FirstLink != string.Empty)
				{
					_ipAddressPlc2Control.Text = ro.Settings.IpAddressPlc2FirstLink;
				}
				else
				{
					_ipAddressPlc2Control.Text = "0.0.0.0";	
				}
				_portTextBox.Text = ro.Settings.PortFirstLink.ToString();
				// MAC addresses exist only on settings implementing IRedundancySettings2; for any
				// other settings, both boxes show an all-zero MAC.
				if (ro.Settings is IRedundancySettings2)
				{
					if (((IRedundancySettings2)ro.Settings).MacAddressPlc1 != string.Empty)
					{
						_macAddressPlc1MaskedTextBox.Text = ((IRedundancySettings2)ro.Settings).MacAddressPlc1;
					}
					else
					{
						_macAddressPlc1MaskedTextBox.Text = "00-00-00-00-00-00";
					}
					if (((IRedundancySettings2)ro.Settings).MacAddressPlc2 != string.Empty)
					{
						_macAddressPlc2MaskedTextBox.Text = ((IRedundancySettings2)ro.Settings).MacAddressPlc2;
					}
					else
					{
						_macAddressPlc2MaskedTextBox.Text = "00-00-00-00-00-00";	
					}
				}
				else
				{
					_macAddressPlc1MaskedTextBox.Text = "00-00-00-00-00-00";
					_macAddressPlc2MaskedTextBox.Text = "00-00-00-00-00-00";
				}
			}
			finally
			{
				_bInReload = false;
			}
		}

		/// <summary>
		/// Nothing is done here: the change handlers have already written each edit into the
		/// writable object.
		/// </summary>
		public void Save(bool bCommit)
		{

		}

		#endregion

		private void OnIpAddressPlc1FieldChanged(object sender, PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs e)
		{
			if (_bInReload)
				return;

			// First a read-only object is fetched; write access is requested only when the edited
			// value actually differs from the stored one.
			IMetaObject metaObj = _settingsPage.GetMetaObject(false);
			if (!(metaObj.Object is IRedundancyObject))
				return;

			IRedundancyObject ro = metaObj.Object as IRedundancyObject;
			if (ro.Settings.IpAddressPlc1FirstLink != _ipAddressPlc1Control.Text.Trim())
			{
				// A null writable object leaves the typed text in place, and nothing is stored. A
				// writable object that is not a redundancy object causes the control to be reset
				// to the stored value.
				metaObj = _settingsPage.GetMetaObject(true);
				if (metaObj == null)
					return;

				IRedundancyObject ro2 = metaObj.Object as IRedundancyObject;
				if (ro2 == null)
				{
					_ipAddressPlc1Control.Text = ro.Settings.IpAddressPlc1FirstLink;
					return;
				}
				ro2.Settings.IpAddressPlc1FirstLink = _ipAddressPlc1Control.Text;
			}
		}

		private void OnIpAddressPlc2FieldChanged(object sender, PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs e)
		{
			if (_bInReload)
				return;

			IMetaObject metaObj = _settingsPage.GetMetaObject(false);
			if (!(metaObj.Object is IRedundancyObject))
				return;

			IRedundancyObject ro = metaObj.Object as IRedundancyObject;
			if (ro.Settings.IpAddressPlc2FirstLink != _ipAddressPlc2Control.Text.Trim())
			{
				metaObj = _settingsPage.GetMetaObject(true);
				if (metaObj == null)
					return;

				IRedundancyObject ro2 = metaObj.Object as IRedundancyObject;
				if (ro2 == null)
				{
					_ipAddressPlc2Control.Text = ro.Settings.IpAddressPlc2FirstLink;
					return;
				}
				ro2.Settings.IpAddressPlc2FirstLink = _ipAddressPlc2Control.Text.Trim();
			}
		}

		private void OnPortTextBoxTextChanged(object sender, System.EventArgs e)
		{
			if (_bInReload)
				return;

			IMetaObject metaObj = _settingsPage.GetMetaObject(false);
			if (!(metaObj.Object is IRedundancyObject))
				return;

			// Text that is not a valid ushort (0 to 65535) is ignored, so the stored port keeps
			// its last valid value while the user types. For example, "70000" or "" is ignored and
			// "8080" is taken.
			ushort port;
			if (!ushort.TryParse(_portTextBox.Text.Trim(), out port))
				return;

			IRedundancyObject ro = metaObj.Object as IRedundancyObject;
			if (!ro.Settings.PortFirstLink.Equals(port))
			{
				metaObj = _settingsPage.GetMetaObject(true);
				if (metaObj == null)
					return;

				IRedundancyObject ro2 = metaObj.Object as IRedundancyObject;
				if (ro2 == null)
				{
					_portTextBox.Text = ro.Settings.PortFirstLink.ToString();
					return;
				}
				ro2.Settings.PortFirstLink = port;
			}
		}
		private void OnMacAddressPlc1TextChanged(object sender, System.EventArgs e)
		{
			if (_bInReload)
				return;

			IMetaObject metaObj = _settingsPage.GetMetaObject(false);
			if (!(metaObj.Object is IRedundancyObject))
				return;

			IRedundancyObject ro = metaObj.Object as IRedundancyObject;
			// Edits are stored only when the settings implement IRedundancySettings2; otherwise
			// the box changes but the object does not.
			if (ro.Settings is IRedundancySettings2 && 
				((IRedundancySettings2)ro.Settings).MacAddressPlc1 != _macAddressPlc1MaskedTextBox.Text.Trim())
			{
				metaObj = _settingsPage.GetMetaObject(true);
				if (metaObj == null)
					return;

				IRedundancyObject ro2 = metaObj.Object as IRedundancyObject;
				if (ro2 == null)
				{
					_macAddressPlc1MaskedTextBox.Text = ((IRedundancySettings2)ro.Settings).MacAddressPlc1;
					return;
				}
				((IRedundancySettings2)ro2.Settings).MacAddressPlc1 = _macAddressPlc1MaskedTextBox.Text.Trim();
			}
		}

		/// <summary>
		/// Assigning the result fires OnMacAddressPlc1TextChanged, which stores it. A cancelled
		/// dialog returns the same text, so nothing is written.
		/// </summary>
		private void OnBrowseAdapterPlc1ButtonClick(object sender, EventArgs e)
		{
			_macAddressPlc1MaskedTextBox.Text = BrowseMacAddress(true, _macAddressPlc1MaskedTextBox.Text);
		}

		private void OnMacAddressPlc2TextChanged(object sender, System.EventArgs e)
		{
			if (_bInReload)
				return;

			IMetaObject metaObj = _settingsPage.GetMetaObject(false);
			if (!(metaObj.Object is IRedundancyObject))
				return;

			IRedundancyObject ro = metaObj.Object as IRedundancyObject;
			if (ro.Settings is IRedundancySettings2 && 
				((IRedundancySettings2)ro.Settings).MacAddressPlc2 != _macAddressPlc2MaskedTextBox.Text.Trim())
			{
				metaObj = _settingsPage.GetMetaObject(true);
				if (metaObj == null)
					return;

				IRedundancyObject ro2 = metaObj.Object as IRedundancyObject;
				if (ro2 == null)
				{
					_macAddressPlc2MaskedTextBox.Text = ((IRedundancySettings2)ro.Settings).MacAddressPlc2;
					return;
				}
				((IRedundancySettings2)ro2.Settings).MacAddressPlc2 = _macAddressPlc2MaskedTextBox.Text.Trim();
			}
		}

		private void OnBrowseAdapterPlc2ButtonClick(object sender, EventArgs e)
		{
			_macAddressPlc2MaskedTextBox.Text = BrowseMacAddress(false, _macAddressPlc2MaskedTextBox.Text);
		}

		/// <summary>
		/// Returns stCurrSetMac unless the user confirms an adapter in the dialog. The device is
		/// found differently for each controller: for the first, through the object tree; for the
		/// second, through the page's device object.
		/// </summary>
		private string BrowseMacAddress(bool bPlc1, string stCurrSetMac)
		{
			String macAddress = stCurrSetMac;
			try
			{
				SelectNetworkAdapterDialog dlg = new SelectNetworkAdapterDialog();
				IMetaObject pou = _settingsPage.GetMetaObject(false);
				IMetaObject devObj = null;
				if (bPlc1)
				{
					// Walks up from the settings object's own stub, one parent at a time, until it
					// reaches the root, whose parent guid is Guid.Empty.
					IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(pou.ProjectHandle, pou.ObjectGuid);
					while (parentStub.ParentObjectGuid != Guid.Empty)
					{
						parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(pou.ProjectHandle, parentStub.ParentObjectGuid);
						if (typeof(PlcLogicObject.IPlcLogicObject).IsAssignableFrom(parentStub.ObjectType))
						{
							// Reads the parent of the logic object, not the logic object itself.
							// If no ancestor is a logic object, devObj stays null and no dialog is
							// shown.
							devObj = APEnvironment.ObjectMgr.GetObjectToRead(pou.ProjectHandle, parentStub.ParentObjectGuid);
							break;
						}
					}
				}
				else
				{
					devObj = _settingsPage.GetDeviceObject(false).MetaObject;
				}
				if (devObj != null && devObj.Object is IDeviceObject)
				{
					// The adapter list comes from an online device for the chosen device object.
					// Any exception here or while listing adapters goes to the catch blocks, and
					// the current MAC is kept.
					IOnlineDevice device = APEnvironment.OnlineMgr.CreateOnlineDevice(devObj.ObjectGuid);
					if (device != null)
					{
						foreach(NetworkAdapter networkAdapter in SettingsHelper.GetAdapters(device))
						{
							dlg.AddAdapter(networkAdapter);
						}
						// Both conditions are needed: OK with no selected adapter also keeps the
						// current MAC.
						if (dlg.ShowDialog(this) == DialogResult.OK && dlg.GetSelectedAdapter() != null)
						{
							macAddress = dlg.GetSelectedAdapter().MacAddress;
						}
					}
				}
			}
			catch (DeviceNotConnectedException dnce)
			{
				// Each failure is reported as an error under the same key, "ErrorGettingAdapters",
				// and the method still returns the current MAC.
				APEnvironment.MessageService.Error(dnce.Message,"ErrorGettingAdapters");
			}
			catch (InvalidOnlineConfigException icfg)
			{
				APEnvironment.MessageService.Error(icfg.Message,"ErrorGettingAdapters");
			}
			catch (EndOfBufferException)
			{
				// This exception's own message is not shown; the generic resource text is used
				// instead.
				APEnvironment.MessageService.Error(Properties.Resources.ErrorGettingAdapters, "ErrorGettingAdapters");
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message,"ErrorGettingAdapters");
			}

			return macAddress;
		}

		/// <summary>
		/// Both get-adapter buttons share this handler; the sender decides which controller is
		/// meant, with true for the first. A null adapter info leaves the IP control unchanged.
		/// </summary>
		private void GetAdapter_Click(object sender, System.EventArgs e)
		{
			IAdapterInfo adapterInfo;
			if (sender == _btnGetAdapter1 && (adapterInfo = Helper.GetAdapterInfo(true, _settingsPage, this)) != null)
				_ipAddressPlc1Control.AddressBytes = adapterInfo.GetAdapterIPAddress();
			else if (sender == _btnGetAdapter2 && (adapterInfo = Helper.GetAdapterInfo(false, _settingsPage, this)) != null)
				_ipAddressPlc2Control.AddressBytes = adapterInfo.GetAdapterIPAddress();
		}
	} // RedundancyConnectionMixSettingsTab
}
