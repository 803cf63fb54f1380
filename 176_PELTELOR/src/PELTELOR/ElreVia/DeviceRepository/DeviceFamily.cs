/*
 * Parses one DeviceFamily element into an IDeviceFamily. It reads a numeric Id, Name and
 * Description string references, and nested DeviceFamily elements, which it builds recursively
 * with the same string table and vendor id. Name and Description are resolved through the shared
 * LocalizedStringTable on each property read, not while parsing. Both icon properties always
 * return null.
 */
using System;
using System.Xml;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// DeviceFamily as defined in VendorDescription.xsd
	/// </summary>
	class DeviceFamily : IDeviceFamily
	{
		#region Constructors
		/// <summary>Constructor</summary>
		internal DeviceFamily(LocalizedStringTable stringTable, int nVendorId, string stParentFamily, XmlReader reader)
		{
			Debug.Assert(reader.NodeType == XmlNodeType.Element);
			Debug.Assert(!reader.IsEmptyElement);

			// The table is stored and queried later by Name and Description, so a null table is
			// rejected before any reading starts.
			if (stringTable == null)
				throw new System.ArgumentNullException("stringTable");
			_strings = stringTable;
			this._stParentFamily = stParentFamily;

            LList<DeviceFamily> subFamilies = new LList<DeviceFamily>();

			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name)
					{
						case "Id":
							// int.Parse throws on non-numeric text. Trimming first lets whitespace
							// around the number pass.
							string st = reader.ReadElementString().Trim();
							this._nFamily = int.Parse(st);
							break;
						case "Name":
							_name = new StringRef(reader);
							break;
						case "Description":
							_description = new StringRef(reader);
							break;
                        case "DeviceFamily":
                            // A child's parent key is the vendor id and this family's Id joined by
                            // a colon; for example, vendor 5 and Id 12 give "5:12". The Id used is
                            // the one read so far, so it appears only if <Id> comes before the
                            // child.
                            DeviceFamily fam = new DeviceFamily(stringTable, nVendorId, string.Format("{0}:{1}",nVendorId,this._nFamily), reader);
                            subFamilies.Add(fam);
                            break;
						default:
							reader.Skip();
							break;
					}
				}
				else
					reader.Skip();
			}
			reader.Read();
			// Because -1 is the unset marker, an explicitly negative Id is rejected just like a
			// missing one.
			if (this._nFamily < 0)
				throw new XmlException("Invalid or missing <Id>");
			if (_name == null)
				throw new XmlException("Invalid or missing <Name>");
			
			// A family with no nested families gets an empty array, not null, so recursive
			// searches can iterate it directly.
			this._subFamilies = new DeviceFamily[subFamilies.Count];
			subFamilies.CopyTo(_subFamilies);
		}
		#endregion
		

        #region IDeviceFamily Members

        public string ParentFamily
        {
            get { return _stParentFamily; }
        }

        public int Family
		{
			get
			{
				return _nFamily;
			}
		}
        
        public Icon LargeIcon
        {
            get
            {
                return null;
            }
        }

        public string Description
        {
            get 
            {
                // Description is optional, so a missing one reads as an empty string instead of
                // going through a table lookup.
                if (_description == null)
                    return string.Empty;
                return _strings.GetString(_description); 
            }
        }

        public IDeviceFamily[] SubFamilies
        {
            get { return _subFamilies; }
        }

        public string Name
        {
            get 
            {
                // No null check is needed here because the constructor throws when <Name> is
                // missing.
                return _strings.GetString(_name);
            }
        }
        
        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }
        #endregion

		/// <summary>the identifier of the device family</summary>
        int _nFamily = -1;

        /// <summary>the identifier of the parent device family</summary>
        string _stParentFamily;
       
		StringRef _name;
		StringRef _description;		

        DeviceFamily[] _subFamilies;
		LocalizedStringTable _strings;
	}
}
