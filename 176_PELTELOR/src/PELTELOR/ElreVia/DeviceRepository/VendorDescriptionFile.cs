/*
 * Loads a vendor description from a file or a stream. It finds the first top-level-reachable
 * VendorDescription element, reads its Strings tables into one LocalizedStringTable, and builds a
 * VendorDescription from its Vendor child. The parsed objects share that table and use it to
 * resolve text later.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	internal class VendorDescriptionFile
	{
		internal static VendorDescription LoadVendorDescription(Stream stream)
		{
			XmlReader reader = VendorDescriptionFile.GetXmlVendorDescription(stream);
			return ReadVendorDescription(reader);
		}
		
		internal static VendorDescription LoadVendorDescription(string stPath)
		{
			FileStream stream = null;
			try
			{
				stream = File.OpenRead(stPath);
				return VendorDescriptionFile.LoadVendorDescription(stream);
			}
			finally
			{
				// The file stream is closed whether parsing succeeds or throws.
				if (stream != null)
					stream.Close();
			}
		}
		
		internal static XmlReader GetXmlVendorDescription(Stream stream)
		{
			XmlTextReader gxtrReader = new XmlTextReader(stream);
			// Clearing the resolver keeps the reader from fetching external DTDs or entities that
			// the document references.
			gxtrReader.XmlResolver = null;
			while (gxtrReader.Read())
			{
				if (gxtrReader.NodeType == XmlNodeType.Element)
				{
					if (gxtrReader.Name.Equals("VendorDescription"))
					{
						// ReadSubtree confines reading to this element, and the extra Read
						// positions the subtree reader on its start tag.
						XmlReader reader = gxtrReader.ReadSubtree();
						reader.Read();
						return reader;
					}
					else
					{
						// Skipping a non-matching element skips its whole subtree, so a
						// VendorDescription nested inside another element is not found.
						gxtrReader.Skip();
					}
				}
			}
		
            throw new XmlException("Invalid vendor description: Node 'VendorDescription' not found.");
		}

                
		private static VendorDescription ReadVendorDescription(XmlReader reader)
		{
			VendorDescription item = null;

			LocalizedStringTable stringTable = new LocalizedStringTable();

			Debug.Assert(reader.IsStartElement());
			string stName = reader.Name;

			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
			{
				if(reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name)
					{
						case "Strings":
							// The Strings content is read through its own subtree reader, and Skip
							// then moves the outer reader past the Strings element.
							XmlReader stringReader = reader.ReadSubtree();
							stringReader.Read();
							stringTable.AddStringTable(stringReader, false);
							reader.Skip();
							break;
						case "Vendor":
							// If several Vendor elements appear, the last one replaces the earlier
							// ones.
							item = new VendorDescription(stringTable, reader);
							break;
						default:
							reader.Skip();
							break;
					}
				}
				else
					reader.Skip();
			}
			
			Debug.Assert(reader.EOF || reader.Name.Equals(stName));
			reader.Read();
			// A description with no Vendor child is rejected.
			if (item == null)
			{
				throw new XmlException("Missing node <Vendor>");
			}
			return item;
			
		}
	
	}
	
}
