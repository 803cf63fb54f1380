/*
 * Provides catalogue filters that decide which device descriptions are offered.
 * ChildConnectorFilter accepts a device when one of its child connectors has an interface, or an
 * additional interface, that equals one of the filter strings. Filter strings in braces are taken
 * as GUIDs of other filters, which can decide the match first. PLCFilter accepts top-level devices
 * that look like PLCs: a special type, a set StdCommunicationLink attribute, or a functional child
 * object whose factory produces an IPlcLogicObject. VendorObject wraps a vendor string with value
 * equality.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Language;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core.Components;
using System.Xml;
using System.Reflection;


namespace PELTELOR.ElreVia.DeviceRepository
{
	#region [Class ChildConnectorFilter]
	
	internal class ChildConnectorFilter : IDeviceCatalogueFilter
	{
		#region [Datamembers]
		
		/// <summary>
		/// A null array means "no interface restriction", and Match then accepts exactly the
		/// devices allowed at top level.
		/// </summary>
		private string[] _filter;

		#endregion

		
		public ChildConnectorFilter(string[] filter)
		{
			_filter = filter;
		}

		
		#region Overider

		public override int GetHashCode()
		{
			// XOR makes the hash independent of element order, so {"a","b"} and {"b","a"} hash
			// alike. A null filter returns the seed value unchanged.
			int nHashCode = 0x12345678;
			if (_filter != null)
			{
				foreach (string stFilter in _filter)
				{
					nHashCode ^= stFilter.GetHashCode();
				}
			}
			return nHashCode;

		}//public override int GetHashCode()

		public override bool Equals(object obj)
		{
			// An object that is not a ChildConnectorFilter, or null, is never equal to this
			// filter.
			ChildConnectorFilter other = obj as ChildConnectorFilter;
			if (other == null)
				return false;
			return ArrayHelper.Equals(_filter, other._filter);

		}//public override bool Equals(object obj)
		
		#endregion


		#region [Interface IDeviceCatalogueFilter]

		public bool Match(IDeviceDescription device)
		{
			if (device == null)
				throw new ArgumentNullException("device");

			if (_filter == null)
				return device.AllowTopLevel;

			//Nun schauen wir nach, ob Wir ein passendes Schnittstellen ID finden
			foreach (IConnector conn in ((IDeviceDescription2)device).Connectors)
			{

				// Parent and other connector roles never produce a match.
				if (conn.ConnectorRole == ConnectorRole.Child)
				{

					foreach (string stInterface in _filter)
					{

						// A braced string is parsed as a GUID naming another filter. The first
						// such filter that handles the device decides the whole result, before any
						// plain interface names are compared. A plain IDeviceCatalogueFilter that
						// is not an IDeviceCatalogueFilter2 always decides.
						if (stInterface.StartsWith("{") && stInterface.EndsWith("}"))
						{
							// A malformed GUID, or a filter whose creation or Match throws, is
							// skipped and the next string is tried.
							try
							{
								Guid guid = new Guid(stInterface);
								IDeviceCatalogueFilter filter = APEnvironment.TryCreateDeviceCatalogueFilter(guid);
								if (filter is IDeviceCatalogueFilter2)
								{
									bool bHandled;
									bool bResult = (filter as IDeviceCatalogueFilter2).Match(device, out bHandled);
									if (bHandled) // if the filter says that this was not a met condition, we handle the one as ALSO not met.
										return bResult;
								}
								else if (filter != null)
								    return filter.Match(device);
							}
							catch
							{
							}
						}
					}

					foreach (string stInterface in _filter)
					{
						// String.Equals(string) compares ordinally and case-sensitively, so
						// interface names must match exactly.
						if (conn.Interface.Equals(stInterface))
							return true;

						Connector internalConn = conn as Connector;
						if (internalConn != null)
                        {
							// For a Connector, the braced filter strings are checked against
							// delegated filters again, once per additional interface, before any
							// additional interface names are compared.
							foreach (string stAdditionalInterface in internalConn.AdditionalInterfaces)
							{
								if (stInterface.StartsWith("{") && stInterface.EndsWith("}"))
								{
									try
									{
										Guid guid = new Guid(stInterface);
										IDeviceCatalogueFilter filter = APEnvironment.TryCreateDeviceCatalogueFilter(guid);
										if (filter is IDeviceCatalogueFilter2)
										{
											bool bHandled;
											bool bResult = (filter as IDeviceCatalogueFilter2).Match(device, out bHandled);
											if (bHandled) // if the filter says that this was not a met condition, we handle the one as ALSO not met.
												return bResult;
										}
										else if (filter != null)
											return filter.Match(device);
									}
									catch
									{
									}
								}
							}



							foreach (string stAdditionalInterface in internalConn.AdditionalInterfaces)
							{
								if (stAdditionalInterface.Equals(stInterface))
									return true;
							}
                        }
					}
				}
			}
			// Reached when no child connector matched any filter string and no delegated filter
			// handled the device.
			return false;

		}//public bool Match(IDeviceDescription device)

		#endregion

	}//internal class ChildConnectorFilter : IDeviceCatalogueFilter

	#endregion
	
	
	#region [Class PLCFilter]
	
	internal class VendorObject
	{

		string _stVendor;

	
		#region [Property Vendor]

		public string Vendor
		{
			get { return _stVendor; }
		} //end_property Vendor

		#endregion


		public VendorObject(string stVendor)
		{
			_stVendor = stVendor;
		}


		public override string ToString()
		{
			return _stVendor;
		}

		/// <summary>
		/// Equality requires the exact same runtime type and an identical vendor string, in line
		/// with GetHashCode.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || obj.GetType() != this.GetType())
				return false;
			
			return ((VendorObject)obj)._stVendor == _stVendor;
		}

		public override int GetHashCode()
		{
			return _stVendor.GetHashCode();
		}
	}


	
	[TypeGuid("{03C2B5AE-3177-4457-8F3F-24B86BB94F8B}")]
	public class PLCFilter : IDeviceCatalogueFilter
	{
		/// <summary>
		/// Factory GUID whose presence among a device's functional child objects marks it as a PLC
		/// without creating the factory.
		/// </summary>
		static readonly Guid GUID_PLCLOGICOBJECTFACTORY = new Guid("{8ceeba4e-ac7a-4fbd-9415-bfb2d98668ab}");

		//$R PUBLIC METHODS(IMPLEMENTATION)
		#region [Interface IDeviceCatalogueFilter]
		public bool Match(IDeviceDescription device)
		{
			// Hidden devices and devices not allowed at top level are rejected before any other
			// test.
			if (device.HideInCatalogue || !device.AllowTopLevel)
				return false;
			if (device.DeviceIdentification.Type == 4096)
				return true;
			
			if (device is DeviceDescription)
			{
				DeviceDescription description = device as DeviceDescription;
				string stCommLink = description.GetAttribute("StdCommunicationLink");
				// Any value other than "false" or "0", compared case-insensitively, counts as set:
				// "TRUE" or "1" accept the device, while "False" falls through to the next tests.
				if (stCommLink != null && stCommLink.ToLowerInvariant() != "false" && stCommLink.ToLowerInvariant() != "0")
					return true;
				if (description.FuncChildObjects.ContainsKey(GUID_PLCLOGICOBJECTFACTORY))
					return true;

				// The remaining factories are created one by one, and the device counts as a PLC
				// as soon as one of them builds an IPlcLogicObject.
				foreach (Guid objectFactoryGuid in description.FuncChildObjects.Keys)
				{
					IObjectFactory of = APEnvironment.TryCreateObjectFactory(objectFactoryGuid);
					if (of != null && typeof(IPlcLogicObject).IsAssignableFrom(of.ObjectType))
						return true;
				}
			}
			else
			{
				string stCommLink = ((IDeviceDescription2)device).Attributes != null ? ((IDeviceDescription2)device).Attributes["StdCommunicationLink"] : null;
				if (stCommLink != null && stCommLink.ToLowerInvariant() != "false" && stCommLink.ToLowerInvariant() != "0")
					return true;
				// Without a DeviceDescription, the child object GUIDs are read from the repository
				// XML under Functional/ChildObject/ObjectGuid. Text that does not parse as a GUID
				// is ignored, and a missing node leaves the list empty.
				XmlNode node = APEnvironment.DeviceRepository.GetXmlDeviceNode(device.DeviceIdentification);
				LList<Guid> children = new LList<Guid>();

				if (node != null)
				{
					foreach (XmlNode n in node.ChildNodes)
					{
						if (n is XmlElement && n.Name == "Functional")
						{
							foreach (XmlNode funcNode in (n as XmlElement).ChildNodes)
							{
								if (funcNode is XmlElement && funcNode.Name == "ChildObject")
								{
									foreach (XmlNode chidlNode in (funcNode as XmlElement).ChildNodes)
									{
										if (chidlNode is XmlElement && chidlNode.Name == "ObjectGuid")
										{
											try
											{
												children.Add(new Guid((chidlNode as XmlElement).InnerText));
											}
											catch
											{
											}
										}
									}
								}
							}
						}
					}
				}
				// The same two checks as in the DeviceDescription branch are applied to the GUIDs
				// collected from the XML.
				if (children.Contains(GUID_PLCLOGICOBJECTFACTORY))
					return true;
				foreach (Guid objectFactoryGuid in children)
				{
					IObjectFactory of = APEnvironment.TryCreateObjectFactory(objectFactoryGuid);
					if (of != null && typeof(IPlcLogicObject).IsAssignableFrom(of.ObjectType))
						return true;
				}
			}

			return false;
		}

		#endregion

	}//end_class PLCFilter
	
	#endregion
}
