/*
 * Parses a vendor element into an IVendorDescription holding a numeric vendor id, a version
 * string, contact info and a tree of device families. The families receive the vendor id as it
 * stands when they are read, and GetFamily searches that tree depth first. An empty element is
 * accepted without checks, but a non-empty one must supply VendorId, Version and VendorInfo.
 */
using System;
using System.Xml;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	//Elements
	/// <summary>
	/// VendorDescription as defined in VendorDescription.xsd
	/// </summary>
	class VendorDescription : IVendorDescription
	{
		#region Constructors
		/// <summary>Constructor</summary>
		internal VendorDescription(LocalizedStringTable stringTable, XmlReader reader)
		{
			Debug.Assert(reader.NodeType == XmlNodeType.Element);
			// An empty element skips the checks and keeps the defaults: id -1 and null version,
			// info and families.
			if (!reader.IsEmptyElement)
			{
				reader.Read();
				
				// Stopping on None ends the loop at the end of input instead of skipping forever.
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name)
						{
							//Id
							case "VendorId":
								string st = reader.ReadElementString().Trim();
								this._nVendorId = int.Parse(st);
								break;
							//Version
							case "Version":
								this._stVersion = reader.ReadElementString().Trim();
								break;
							case "VendorInfo":
								_vendorInfo = new VendorInfo(stringTable, reader);
								break;
							case "DeviceFamilies":
								// Passes the vendor id parsed so far, so families see -1 unless
								// <VendorId> comes first.
								DeviceFamilies fams = new DeviceFamilies(stringTable, _nVendorId, reader);
								// A second DeviceFamilies element replaces the families from the
								// first.
								_families = fams.GetFamilies();
								break;
							default:
								reader.Skip();
								break;
						}
					}
					else
						reader.Skip();
				}
				// A negative id counts as missing because -1 is the unset marker.
				if (this._nVendorId < 0)
					throw new XmlException("Missing or invalid <VendorId>");
				if (this._stVersion == null)
					throw new XmlException("Missing or invalid <Version>");
				if (_vendorInfo == null)
					throw new XmlException("Missing or invalid <VendorInfo>");
			}
			reader.Read();
		}
		#endregion


		#region IVendorDescription Members
		
		public int VendorId
		{
			get
			{
				return _nVendorId;
			}
		}	
		
		public IDeviceFamily GetFamily(int nFamilyId)
		{
			return VendorDescription.FindFamily(this._families, nFamilyId);
		}

		/// <summary>
		/// Searches depth first and pre-order: a family is checked before its subfamilies, and each
		/// earlier sibling's whole subtree before later siblings. The first match wins, so
		/// duplicate ids resolve to the one found first.
		/// </summary>
		private static IDeviceFamily FindFamily(IDeviceFamily[] families, int nFamilyId)
		{
			// Covers a vendor that had no DeviceFamilies element, whose families array stays null.
			if (families == null)
				return null;
			foreach (IDeviceFamily fam in families)
			{
				if (fam.Family == nFamilyId)
				{
					return fam;
				}
				IDeviceFamily famFound = FindFamily(fam.SubFamilies, nFamilyId);
				if (famFound != null)
				{
					return famFound;
				}
			}
			return null;
		}
		
		public IDeviceFamily[] Families
		{
			get
			{
				return this._families;
			}
		}
		
		/// <summary>
		/// The version of the <c>VendorDescription.xml</c>.
		/// </summary>
		public string Version
		{
			get
			{
				return this._stVersion;
			}
		}
		
		public IVendorInfo VendorInfo
		{
			get
			{
				return _vendorInfo;
			}
		}
		
		#endregion	
		

		/// <summary>The identifier of the vendor</summary>
		int _nVendorId = -1;
		/// <summary>Version of the VendorDescription.xml file</summary>
		string _stVersion;
		/// <summary>Vendor contact information</summary>
		VendorInfo _vendorInfo;
		IDeviceFamily[] _families;
	}
}
