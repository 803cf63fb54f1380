/*
 * Describes a fixed device category with number 1 and no parent (Guid.Empty). Its name,
 * description and icons are fetched from the engine's resource manager on every property read,
 * with nothing cached.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Persistence;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Category used for all programmable device descriptions
	/// </summary>
	[TypeGuid("{47E48844-9D80-4388-9A7A-2FA2B13C3966}")]
	public class ProgrammableDeviceCategory : IDeviceCategory
	{
		public int Category
		{
			get
			{
				return 1;
			}
		}

		public Guid ParentDeviceCategory
		{
			get
			{
				return Guid.Empty;
			}
		}
		
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProgrammableDeviceCategory_Name");
			}
		}

		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProgrammableDeviceCategory_Description");
			}
		}

		public Icon SmallIcon
		{
			get
			{
				// The icon is looked up by its full resource name together with this instance's
				// runtime type, so a subclass would pass its own type.
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconSmall.ico");
			}
		}

		public Icon LargeIcon
		{
			get
			{	
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconLarge.ico");
			}
		}
	}		
	
}
