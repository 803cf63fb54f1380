/*
 * Groups a device object, a parent Guid and an integer index into one value-type record.
 */
using System;

namespace PELTELOR.ElreVia.SoftMotion
{
	internal struct SavedDevice
	{
		public PELTELOR.ElreVia.DeviceObject.IDeviceObject m_dev;
		public Guid m_gdParent;
		public int m_idx;
		/// <summary>
		/// Copying this struct copies the Guid and index, but both copies still refer to the same
		/// device object.
		/// </summary>
		public SavedDevice(PELTELOR.ElreVia.DeviceObject.IDeviceObject dev, System.Guid gdParent, int idx)
		{
			m_dev = dev;
			m_gdParent = gdParent;
			m_idx = idx;
		}
	}

}
