/*
 * Context-menu command for a single selected device whose description is absent from the
 * repository. Its batch arguments are the project handle and the object guid of that device.
 * Executing them opens a download dialog aimed at the default repository, and the device cache is
 * saved when the number of devices changed.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.DeviceRepository
{
	[TypeGuid("{A3CB0388-DA1D-40D7-8455-DE494FB0E527}")]
	public class DownloadMissingDevices : IStandardCommand
	{
		public string[] CreateBatchArguments()
		{
			// Arguments are built only for an IDeviceObject5; otherwise the list is empty, which
			// ExecuteBatch rejects.
			IDeviceObject5 device = GetSelectedDevice() as IDeviceObject5;
			if (device != null)
				return new string[] { device.MetaObject.ProjectHandle.ToString(), device.MetaObject.ObjectGuid.ToString() };
			return new string[0];
		}

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return DeviceCommandCategory.TypeGuid; }
		}

		public string Name
		{
			get { return Strings.CommandDownloadMissing; }
		}

		public string Description
		{
			get { return Strings.CommandDownloadMissingDescription; }
		}

		public string ToolTipText
		{
			get { return Description; }
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconSmall.ico"); }
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconLarge.ico"); }
		}

		public bool Enabled
		{
			get { return true; }
		}

		static readonly string[] BATCHCOMMAND = new string[0];

		public static IDeviceObject GetSelectedDevice()
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return null;
			ISVNode[] selectedNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
			// Exactly one selected node is required, and the type is checked on the stub before
			// the object is read.
			if (selectedNodes == null || selectedNodes.Length != 1)
				return null;

			IMetaObjectStub metaObj = selectedNodes[0].GetMetaObjectStub();
			if (typeof (IDeviceObject).IsAssignableFrom(metaObj.ObjectType))
			{
				IMetaObject metaToRead = APEnvironment.ObjectMgr.GetObjectToRead(metaObj.ProjectHandle, metaObj.ObjectGuid);
				System.Diagnostics.Debug.Assert(metaToRead != null);
				return (IDeviceObject)metaToRead.Object;
			}
			return null;
		}

		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu == false)
				return false;
			INavigatorControl activeNavigatorControl = APEnvironment.Engine.Frame == null ? null : APEnvironment.Engine.Frame.ActiveView as INavigatorControl;
			if (activeNavigatorControl == null)
				return false;

			IDeviceObject5 device = GetSelectedDevice() as IDeviceObject5;
			if (device != null)
			{
				IDeviceDescription deviceDesc = APEnvironment.DeviceRepository.GetDevice(device.DeviceIdentificationNoSimulation);

				// Visible only when GetDevice finds nothing for the non-simulation identification
				// and ParseVersion returns a value for its version.
				return deviceDesc == null && DeviceIdentification.ParseVersion(device.DeviceIdentificationNoSimulation.Version) != null;
			}
			return false;
		}

		public string[] BatchCommand
		{
			get { return BATCHCOMMAND; }
		}

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			// Exactly two arguments are accepted.
			if (arguments.Length > 2)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 3);
			else if (arguments.Length < 2)
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 3);

			int nProjHandle;
			Guid parentGuid;
			// A handle or guid that does not parse makes the command return without doing
			// anything.
			if (arguments.Length > 0 && ( int.TryParse(arguments[0], out nProjHandle) && Guid.TryParse(arguments[1], out parentGuid)))
			{
				IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(nProjHandle, parentGuid);
				IDeviceObject5 device = meta.Object as IDeviceObject5;
				if (device != null)
				{
					DeviceDownloadItem item = new DeviceDownloadItem(device.DeviceIdentificationNoSimulation, device.DeviceInfo);
					// Comparing the device count before and after the dialog is how a download is
					// detected; the cache is saved only then.
					int nOldCount = APEnvironment.DeviceRepository.GetAllDevices().Count;
					// The target is a newly built default source taken from settings and OEM
					// values.
					IRepositorySource target = DeviceRepository.DefaultRepository;
					DeviceDownloadDialog dlg = new DeviceDownloadDialog(new DeviceDownloadItem[] { item }, target);
					dlg.ShowDialog();
					if (nOldCount != APEnvironment.DeviceRepository.GetAllDevices().Count)
						APEnvironment.DeviceRepository.SaveDeviceCache();
				}
			}
		}
	}
}
