using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// An instance of this class describes the path to an IDeviceDescription within the device repository tree.
	/// This path consists of the IDeviceCategory, the IDeviceDescription and (if applicable) the subordinated IDeviceDescrption.
	/// </summary>
	public class PathToDeviceDescription
	{
		IDeviceDescription _deviceDescription;
		/// <summary>
		/// May be null when the description is not inside a category.
		/// </summary>
		IDeviceCategory _category;
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="deviceDescription">the device description object referred by this instance</param>
		/// <param name="category">the category object which contains the device description object referred by this instance</param>
		internal PathToDeviceDescription(IDeviceDescription deviceDescription, IDeviceCategory category)
		{
			_deviceDescription = deviceDescription;
			_category = category;
		}


		#region --- PUBLIC PROPERTIES ---

		public IDeviceDescription DeviceDescription
		{
			get { return _deviceDescription; }
		}

		public IDeviceCategory Category
		{
			get { return _category; }
		}

		#endregion
	}
}
