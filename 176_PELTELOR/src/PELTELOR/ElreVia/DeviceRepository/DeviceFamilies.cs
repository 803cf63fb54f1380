/*
 * Reads the children of a DeviceFamilies XML element and builds a top-level DeviceFamily, with a
 * null parent, for each DeviceFamily child. Every other node is skipped, and GetFamilies hands the
 * result out as a new array.
 */
using System.Xml;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// DeviceFamilies as defined in VendorDescription.xsd
	/// </summary>
	class DeviceFamilies
	{
        internal DeviceFamilies(LocalizedStringTable stringTable, int nVendorId, XmlReader reader)
		{
			Debug.Assert(reader.NodeType == XmlNodeType.Element);
			Debug.Assert(!reader.IsEmptyElement);

			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name)
					{
						case "DeviceFamily":
                            _families.Add(new DeviceFamily(stringTable, nVendorId, null, reader));
							break;

						default:
							reader.Skip();
							break;
					}
				}
				else
					reader.Skip();
			}
			// Consumes the end tag so the caller's reader sits on the next sibling.
			reader.Read();
		}
		
		public IDeviceFamily[] GetFamilies()
		{
			DeviceFamily[] families = new DeviceFamily[_families.Count];
			this._families.CopyTo(families);
			return families;
		}
		
		private LList<DeviceFamily> _families = new LList<DeviceFamily>();
	}
}
