/*
 * Parses a VendorInfo element into a required name and five repeatable kinds of contact entry:
 * addresses, phones, faxes, mail addresses and web addresses. All of them are stored as string
 * references in document order. Each list getter resolves every reference through the shared
 * LocalizedStringTable into a fresh string array on each call, so callers may modify the returned
 * arrays without affecting this object.
 */
using System.Xml;
using System.Diagnostics;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// VendorInfo as defined in VendorDescription.xsd
	/// </summary>
	class VendorInfo : IVendorInfo
	{
		#region Constructors
		/// <summary>Constructor</summary>
		internal VendorInfo(LocalizedStringTable stringTable, XmlReader reader)
		{
			Debug.Assert(reader.NodeType == XmlNodeType.Element);
			Debug.Assert(!reader.IsEmptyElement);

			// Checked up front because every getter later resolves through this table.
			if (stringTable == null)
				throw new System.ArgumentNullException("stringTable");
			_strings = stringTable;

			// Entries are collected in growable lists while reading, then copied into fixed arrays
			// once the element ends.
			LList<StringRef> addresses = new LList<StringRef>();
			LList<StringRef> phones = new LList<StringRef>();
			LList<StringRef> faxes = new LList<StringRef>();
			LList<StringRef> mailAddresses = new LList<StringRef>();
			LList<StringRef> webAddresses = new LList<StringRef>();
		
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name)
					{
						case "Name":
							_name = new StringRef(reader);
							break;
						case "Address":
                            // Repeated elements accumulate; for example, two <Phone> children give
                            // Phones a length of 2. A repeated <Name> keeps only the last one.
                            addresses.Add(new StringRef(reader));
							break;
						case "Phone":
							phones.Add(new StringRef(reader));
							break;
						case "Fax":
							faxes.Add(new StringRef(reader));
							break;
						case "MailAddress":
							mailAddresses.Add(new StringRef(reader));
							break;
						case "WebAddress":
							webAddresses.Add(new StringRef(reader));
							break;
						default:
							reader.Skip();
							break;
					}
				}
				else
					reader.Skip();
			}
			// Consumes the end tag before validating, so on success the caller's reader sits on
			// the next sibling.
			reader.Read();
			if (_name == null)
				throw new XmlException("Missing or invalid <Name>");
			// A kind with no entries becomes a zero-length array, so its getter returns an empty
			// array rather than null.
			this._addresses = new StringRef[addresses.Count];
			addresses.CopyTo(_addresses);
			this._phones = new StringRef[phones.Count];
			phones.CopyTo(_phones);
			this._faxes = new StringRef[faxes.Count];
			faxes.CopyTo(_faxes);
			this._mailAddresses = new StringRef[mailAddresses.Count];
			mailAddresses.CopyTo(_mailAddresses);
			this._webAddresses = new StringRef[webAddresses.Count];
			webAddresses.CopyTo(_webAddresses);
		
		}
		#endregion

        #region IVendorInfo Members
        		
		public string[] MailAddresses
		{
			get
			{
				// The result is sized from the reference array, so the index stays in range, and a
				// new array is built on each call.
				string[] st = new string[this._mailAddresses.Length];
				int nIndex = 0;
				foreach (StringRef str in this._mailAddresses)
				{
					st[nIndex++] = _strings.GetString(str); ;
				}
				return st;
			}
		}

		public string[] Phones
		{
			get
			{
				string[] st = new string[this._phones.Length];
				int nIndex = 0;
				foreach (StringRef str in this._phones)
				{
					st[nIndex++] = _strings.GetString(str); ;
				}
				return st;
			}
		}

		public string[] Faxes
		{
			get
			{
				string[] st = new string[this._faxes.Length];
				int nIndex = 0;
				foreach (StringRef str in this._faxes)
				{
					st[nIndex++] = _strings.GetString(str); ;
				}
				return st;
			}
		}

		public string[] WebAddresses
		{
			get
			{
				string[] st = new string[this._webAddresses.Length];
				int nIndex = 0;
				foreach (StringRef str in this._webAddresses)
				{
					st[nIndex++] = _strings.GetString(str); ;
				}
				return st;
			}
		}

        public string Name
        {
            get 
            { 
                // Never null here, because the constructor throws when <Name> is missing.
                return _strings.GetString(_name);
            }
		}

		public string[] Addresses
		{
			get
			{
				string[] st = new string[this._addresses.Length];
				int nIndex = 0;
				foreach (StringRef str in this._addresses)
				{
					st[nIndex++] = _strings.GetString(str); ;
				}
				return st;
			}
		}
        #endregion

		#region Fields
		StringRef _name;
		StringRef[] _addresses;
		StringRef[] _phones;
		StringRef[] _faxes;
		StringRef[] _mailAddresses;
		StringRef[] _webAddresses;
		LocalizedStringTable _strings;
		#endregion
		
	}
}
