using System;
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// This class is a data container for a specific MatchingLogicalDevice node of the Repository XML-Format.
	/// </summary>
	public class MatchingLogicalDevice
	{
		/// <summary>
		/// Stays null when no DeviceIdentification child is found or its deviceType attribute is
		/// missing or empty.
		/// </summary>
		DeviceIdentification devId = null;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="reader">The XmlReader which contains the xml token for this object. 
		/// This reader will be moved behind the end of the xml token of this object. 
		/// The current node has to be the 'MatchingLogicalDevice' element.</param>
		public MatchingLogicalDevice(XmlReader reader)
		{
			if (!reader.IsEmptyElement)
			{
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name)
						{
							case "DeviceIdentification":
								string strDeviceType = reader.GetAttribute("deviceType");
								string strDeviceId = reader.GetAttribute("deviceId");
								string strDeviceVersion = reader.GetAttribute("version");
								if (!String.IsNullOrEmpty(strDeviceType))
								{
									int intDeviceType = 0;
									// A deviceType that does not parse as an integer leaves the
									// type as 0 rather than failing.
									int.TryParse(strDeviceType, out intDeviceType);
									devId = new DeviceIdentification(intDeviceType, strDeviceId, strDeviceVersion);
								}
								// Skip moves past the whole child element, so the loop always
								// resumes at the next sibling or the closing tag.
								reader.Skip();
								break;
							default:
								reader.Skip();
								break;
						}
					}
					else
						reader.Skip();
				}
			}
			// Consumes the end tag, or the empty element itself, so the caller's reader sits
			// behind this element.
			reader.Read();
		}


		#region --- PUBLIC PROPERTIES ---

		public DeviceIdentification DeviceIdentification
		{
			get { return devId; }
		}

		#endregion
	}
}
