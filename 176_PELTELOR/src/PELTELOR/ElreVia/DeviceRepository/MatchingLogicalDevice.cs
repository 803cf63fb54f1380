/*
 * Parses a LogicalDevice XML element into the device identifications of its MatchingLogicalDevice
 * children. It also provides two ICollection wrappers over LList, one for those identifications
 * and one for logical devices. Each wrapper reports IsSynchronized as false and forwards Count,
 * CopyTo, SyncRoot and enumeration to its inner list; items can only be added through Add.
 */
using System;
using System.Collections;
using System.Xml;
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceRepository
{     
	/// <summary>
	/// Use MatchingLogicalDeviceList only for reading, because LList is not syncronized.
	/// </summary>
    public class MatchingLogicalDeviceList : ICollection
    {	
		private LList<IDeviceIdentification> _alMatchingDevice = new LList<IDeviceIdentification>();
		
		public void Add(IDeviceIdentification devId)
		{
			this._alMatchingDevice.Add(devId);
		}

		#region ICollection Members
		
		public bool IsSynchronized
		{
			get { return false; }
		}

		public int Count
		{
			get { return _alMatchingDevice.Count; }
		}

		/// <summary>
		/// Goes through the inner list's non-generic ICollection interface so that it can accept an
		/// untyped Array.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			((ICollection)_alMatchingDevice).CopyTo(array,index);
		}

		public object SyncRoot
		{
			get { return ((ICollection)_alMatchingDevice).SyncRoot; }
		}

		
		#endregion

				
		public IEnumerator GetEnumerator()
		{
			return _alMatchingDevice.GetEnumerator();
		}

    }
        
	/// <summary>
	/// Use LogicalDeviceList only for reading, because LList is not syncronized.
	/// </summary>
	public class LogicalDeviceList : ICollection
	{
		#region Private member
        private LList<LogicalDevice> _alLogicalDevice = new LList<LogicalDevice>();
		#endregion

		public void Add(LogicalDevice logDev)
		{
			this._alLogicalDevice.Add(logDev);
		}

		#region ICollection Members
		
		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		public int Count
		{
			get { return _alLogicalDevice.Count; }
		}

		public void CopyTo(Array array, int index)
		{
			((ICollection)_alLogicalDevice).CopyTo(array,index);
		}

		public object SyncRoot
		{
			get { return ((ICollection)_alLogicalDevice).SyncRoot; }
		}

		
		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return _alLogicalDevice.GetEnumerator();
		}

		#endregion
	}
		
	/// <summary>
	/// Class represents the logical device for translation.
	/// 
	/// Example in target file:
	/// <LogicalDevice>
	///		<MatchingLogicalDevice Type="Module" Id="S75405" Version="1.4.0.0" ModuleId=""/>
	/// </LogicalDevice>
	/// </summary>
	public class LogicalDevice
	{
		public LogicalDevice(XmlReader reader)
		{
			// An empty <LogicalDevice/> has no children and no end tag, so only the final Read
			// below runs, moving past it.
			if (!reader.IsEmptyElement)
			{
				reader.Read();
				// Also stopping on None means that reaching the end of a truncated input ends the
				// loop instead of repeating Skip at end of input.
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name)
						{
							case "MatchingLogicalDevice":
								// Entries whose identification is null are left out, so
								// MatchingDevices holds only non-null ids.
								IDeviceIdentification devId = new MatchingLogicalDevice(reader).DeviceIdentification;
                                if (devId != null)
                                {
                                    _alMatchingDevices.Add(devId);
                                }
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
			// Moves past the end tag, or past the empty element itself.
			reader.Read();
		}

		private MatchingLogicalDeviceList _alMatchingDevices = new MatchingLogicalDeviceList();
		
		/// <summary>
		/// Returns the live list, not a copy.
		/// </summary>
		public MatchingLogicalDeviceList MatchingDevices
		{
			get
			{
				return this._alMatchingDevices;
			}
		}

	}

	
}
