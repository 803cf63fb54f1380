/*
 * Helpers for a device test driver. The selection helpers chain from the primary project's
 * selected nodes, through the object manager, to the stored object, and return it only if its type
 * fits one of the requested types. Other helpers search the device repository, compare versions,
 * match wildcard filters and escape text for XML reports. WaitDialog is an invisible form that
 * closes itself after a timeout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ApplicationEnvironment;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.IEC61131;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImportFile;
using PELTELOR.ElreVia.ObjectManager;
using PELTELOR.ElreVia.PlugObject.Plugin;

namespace PELTELOR.ElreVia.TestDriverDevices
{
	internal static class Utilities
	{
		internal static readonly char[] BRACKETS = { '{', '}' };

		internal static IDeviceObject2 GetSelectedDevice()
		{
			IDeviceObject2 deviceObject = GetSelectedObject(typeof(IDeviceObject2)) as IDeviceObject2;
			return deviceObject;
		}
		/// <summary>
		/// Only the first selected node is used. Returns null when there is no primary project or
		/// nothing is selected.
		/// </summary>
		internal static IObject GetSelectedObject(params Type[] types)
		{
			ISVNode[] selectedNodes = GetSelectedNodes();
			if (selectedNodes != null && selectedNodes.Length >= 1)
			{
				return GetSelectedDevice(selectedNodes[0], types);
			}
			return null;
		}

		internal static ISVNode[] GetSelectedNodes()
		{
			IEngine engine = APEnvironment.Engine;

			// Get all selected objects
			IProject primaryProject = engine.Projects.PrimaryProject;
			if (primaryProject != null)
			{
				return primaryProject.SelectedSVNodes;
			}
			return null;
		}

		internal static IObject GetSelectedDevice(ISVNode selectedSVNode, params Type[] types)
		{
			return GetDevice(selectedSVNode.ProjectHandle, selectedSVNode.ObjectGuid, types);
		}

		internal static IDeviceObject GetDevice(int nProjectHandle, Guid guid)
		{
			IDeviceObject device = GetDevice(nProjectHandle, guid, typeof(IDeviceObject)) as IDeviceObject;
			return device;
		}

		/// <summary>
		/// The stub's type is checked before the object is read, so objects of other types are
		/// never loaded. Types are tried in order, and an empty array gives null.
		/// </summary>
		internal static IObject GetDevice(int projectHandle, Guid guid, params Type[] types)
		{
			IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
			foreach (var type in types)
			{
				if (type.IsAssignableFrom(metaObjectStub.ObjectType))
				{
					IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid);
					if (metaObject != null)
						return metaObject.Object;
				}
			}
			return null;
		}

		/// <summary>
		/// Only the first connector is examined. Its main interface comes first, then any
		/// additional interfaces; for example, main "A" with additional "B" and "C" gives
		/// {"A","B","C"}.
		/// </summary>
		internal static string[] GetPossibleInterfacesForPlug(IConnectorCollection connectors)
		{
			IConnector7 pluginConnector = connectors[0] as IConnector7;
			if (pluginConnector != null)
			{
				ArrayList arList = new ArrayList();
				if (pluginConnector.AdditionalInterfaces.Count > 0)
				{
					arList.AddRange(pluginConnector.AdditionalInterfaces);
					string[] stInterfaces = new string[arList.Count + 1];
					stInterfaces[0] = connectors[0].Interface;
					arList.CopyTo(stInterfaces, 1);
					return stInterfaces;
				}
			}
			return new string[] { connectors[0].Interface };
		}

		/// <summary>
		/// When both strings parse, "1.10" is compared with "1.9" numerically and gives 1. If
		/// either string fails to parse, as with "1.0-beta", plain string comparison decides
		/// instead.
		/// </summary>
		internal static int CompareDeviceVersion(string stVersion1, string stVersion2)
		{
			System.Version version1 = ParseVersion(stVersion1);
			System.Version version2 = ParseVersion(stVersion2);
			if (version1 != null && version2 != null)
			{

				if (version1 < version2) return -1;
				else if (version1 == version2) return 0;
				else return 1;
			}

			return stVersion1.CompareTo(stVersion2);
		}

		/// <summary>
		/// Returns null rather than throwing for input Version rejects, such as "1" without a minor
		/// part.
		/// </summary>
		internal static System.Version ParseVersion(string stVersion)
		{
			System.Version result;
			if (System.Version.TryParse(stVersion, out result))
				return result;
			return null;
		}


		/// <summary>
		/// The out flags record whether any device matched each criterion on its own, so the caller
		/// can tell which one failed. The module and version flags start true when that criterion
		/// is empty. Without a version, the newest type and ID match wins; with one, the first
		/// exact match is returned.
		/// </summary>
		internal static IDeviceDescription FindDeviceDescription(int iDeviceType, string stDeviceID, string stModuleID, string stVersion,
																 out bool bFoundDeviceType, out bool bFoundDeviceID, out bool bFoundModuleID, out bool bFoundVersion)
		{
			IDeviceRepository deviceRepository = APEnvironment.DeviceRepository;

			bool bHasModuleID = !string.IsNullOrEmpty(stModuleID);
			bool bMatchVersion = !string.IsNullOrEmpty(stVersion);
			bFoundDeviceType = false;
			bFoundDeviceID = false;
			bFoundModuleID = !bHasModuleID;
			bFoundVersion = !bMatchVersion;

			IDeviceDescription deviceDescription = null;
			foreach (IDeviceDescription device in deviceRepository.GetAllDevices())
			{
				IDeviceIdentification deviceIdentification = device.DeviceIdentification;
				IModuleIdentification moduleIdentification = null;

				if (deviceIdentification.Type == iDeviceType) bFoundDeviceType = true;
				if (deviceIdentification.Id == stDeviceID) bFoundDeviceID = true;
				if (bHasModuleID)
				{
					moduleIdentification = device as IModuleIdentification;
					if (moduleIdentification != null && moduleIdentification.ModuleId == stModuleID) bFoundModuleID = true;
				}
				if (bMatchVersion)
				{
					if (deviceIdentification.Version == stVersion) bFoundVersion = true;
				}

				if (deviceIdentification.Type == iDeviceType
					&& deviceIdentification.Id == stDeviceID)
				{
					IDeviceDescription matchingDevice = device;
					if (bHasModuleID)
					{
						// The module identification reuses the base device's version. Devices that
						// have no such module are skipped.
						IDeviceIdentification moduleDevice
							= deviceRepository.CreateModuleIdentification(iDeviceType, stDeviceID, deviceIdentification.Version, stModuleID);
						IDeviceDescription newDevice = deviceRepository.GetDevice(moduleDevice);
						if (newDevice == null) continue;

						bFoundModuleID = true;
						matchingDevice = newDevice;
					}

					if (!bMatchVersion)
					{
						// Keeps the newer candidate. For example, a held 1.2 against 1.10 compares
						// to -1, so the 1.10 device replaces it.
						if (deviceDescription == null || CompareDeviceVersion(deviceDescription.DeviceIdentification.Version, matchingDevice.DeviceIdentification.Version) < 0)
							deviceDescription = matchingDevice;
					}
					else if (deviceIdentification.Version == stVersion)
					{
						deviceDescription = matchingDevice;
						break;
					}
				}
			}
			return deviceDescription;
		}


		/// <summary>
		/// Returns the first child connector with an adapter that lists guidParent among its
		/// modules, or null if there is none.
		/// </summary>
		internal static IConnector FindChildConnector(IDeviceObject device, Guid guidParent)
		{
			foreach (IConnector connector in device.Connectors)
			{
				if (connector.ConnectorRole == ConnectorRole.Child)
				{
					foreach (var adapter in connector.Adapters)
					{
						if (Array.IndexOf(((IAdapter)adapter).Modules, guidParent) >= 0)
							return connector;
					}
				}
			}
			return null;
		}

		internal static string TrimWhitespaces(string s)
		{
			// Strips whitespace only at both ends; inner whitespace stays.
			return Regex.Replace(s, @"(\A\s{1,})|(\s{1,}\Z)", "");
		}

		/// <summary>
		/// Serialising a text node escapes markup characters, so "a&lt;b" becomes "a&amp;lt;b".
		/// </summary>
		internal static string EscapeForReport(string s)
		{
			XmlDocument xmlDoc = new XmlDocument();
			XmlDocumentFragment xfrag = xmlDoc.CreateDocumentFragment();
			xfrag.AppendChild(xmlDoc.CreateTextNode(s));
			return xfrag.InnerXml;
		}

		internal static Form CreateWaitDialog(int nTimeoutMs)
		{
			return new WaitDialog(nTimeoutMs);
		}

		internal static bool MatchWildCards(string stNameFilter, string stCompare)
		{
			// The filter is escaped first, then the escaped ? and * become . and .*. The pattern
			// is anchored to the whole string and case-insensitive, so "dev*" matches "Device1"
			// but not "MyDevice".
			System.Text.RegularExpressions.Regex regex = new Regex(@"\A" + Regex.Escape(stNameFilter).Replace(@"\?", ".").Replace(@"\*", ".*") + @"\Z", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			return regex.IsMatch(stCompare);
		}
	}

	/// <summary>
	/// Zero-size, borderless and kept out of the taskbar, so a modal show blocks without anything
	/// visible.
	/// </summary>
	internal class WaitDialog : Form
	{
		private System.Windows.Forms.Timer _timer;

		public WaitDialog(int nTimeoutMs)
		{
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			Size = new System.Drawing.Size(0, 0);
			StartPosition = FormStartPosition.Manual;

			// With a zero or negative timeout no timer exists, and the dialog stays open until it
			// is closed some other way.
			if (nTimeoutMs > 0)
			{
				_timer = new System.Windows.Forms.Timer();
				_timer.Interval = nTimeoutMs;
				_timer.Tick += (sender, e) =>
				{
					// Setting DialogResult closes a modal form. Stopping the timer keeps it from
					// firing again.
					this.DialogResult = System.Windows.Forms.DialogResult.OK;
					_timer.Stop();
				};
			}
		}
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// The timer starts only once the form is shown, so the timeout counts from display.
			if (_timer != null)
				_timer.Start();
		}

		protected override void Dispose(bool disposing)
		{
			// The timer is owned by the form and is released with it.
			if (disposing && _timer != null)
				_timer.Dispose();
			base.Dispose(disposing);
		}
		#region Windows Form Designer generated code

		// ReSharper disable once UnusedMember.Local
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WaitDialog));
			this.SuspendLayout();
			resources.ApplyResources(this, "$this");
			this.Name = "WaitDialog";
			this.ResumeLayout(false);
		}

		#endregion

	}
}
