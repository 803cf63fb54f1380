/*
 * Connector builds one connector description from an XmlReader positioned on its element. It reads
 * the required moduleType and interface attributes, optional attributes with defaults, and the
 * InterfaceName, DriverInfo and AdditionalInterface children, then leaves the reader after the
 * element's end tag. Localized text comes from the shared LocalizedStringTable. CustomItems,
 * Adapters and HostParameterSet are not stored here; they are fetched from the owning
 * description's device object by matching ConnectorId. ConnectorList is a plain indexed,
 * enumerable collection of connectors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceRepository
{
    public class Connector : IConnector8
	{
		#region Constructors
        /// <summary>
        /// Expects the reader on the connector start element. On return the reader sits on the node
        /// after that element, so a caller's loop over sibling elements can go on without an extra
        /// skip.
        /// </summary>
        internal Connector(LocalizedStringTable stringTable, XmlReader reader, DeviceDescriptionBase owner)
        {
            
			_strings = stringTable;
			_owner = owner;
			
			// moduleType must be present and within 0–65535. Otherwise ushort.Parse throws and the
			// connector is not created.
			_usModuleType = ushort.Parse(reader.GetAttribute("moduleType"));
			string stRole = reader.GetAttribute("role");
            // Only the exact, case-sensitive value "child" gives a child connector. A missing
            // role, or "Child", becomes Parent.
            if ("child".Equals(stRole))
            {
                _role = ConnectorRole.Child;
            }
            else 
            {
                _role = ConnectorRole.Parent;
            }
			// string.Intern throws when the interface attribute is missing, so it is required too.
			// Equal interface names then share one string instance.
			_stInterface = string.Intern(reader.GetAttribute("interface"));

            // A missing or unparseable id or host path falls back to -1, which is also the field
            // default.
            _nConnectorId = ParseInt(reader.GetAttribute("connectorId"),-1);
            _nHostPath = ParseInt(reader.GetAttribute("hostpath"),-1);
			_bExplicit = ParseBool(reader.GetAttribute("explicit"),false);

			_alAdditionalInterfaces.Clear();
			
			// For an empty element, Skip alone moves past it; there are no children and no
			// separate end tag to consume.
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}

			if (!reader.IsEmptyElement)
			{
				reader.Read();
				
				// Children are consumed until the connector's end tag, or until the reader runs
				// out (None). A truncated document therefore ends the loop instead of spinning.
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
                        switch (reader.Name)
						{
						case "InterfaceName": 
							{
								_visibleInterfaceName = new StringRef(reader);
							}
							break;
						case "DriverInfo": 
							{
								ReadDriverInfo(reader);
							}
							break;
						case "AdditionalInterface":
							{
								// Each AdditionalInterface adds its interface attribute in
								// document order. A missing attribute adds null.
								stRole = reader.GetAttribute("interface"); 
								_alAdditionalInterfaces.Add(stRole);
								reader.Skip();
							}
							break;

						default:
							{
								reader.Skip();
							}
							break;
						}
					}
					else
					{
						// Text, whitespace and comments between children are skipped, so only
						// elements reach the switch.
						reader.Skip();
					}
				}
			}
			// Consumes the connector's end tag.
			reader.Read();
        }
		#endregion //Constructors

		#region Methods

		/// <summary>
		/// Only needsBusCycle is taken from DriverInfo. Skip then moves past the whole element,
		/// children included.
		/// </summary>
		private void ReadDriverInfo(XmlReader reader)
		{
			_bNeedsBusCycle = ParseBool(reader.GetAttribute("needsBusCycle"),false);
			reader.Skip();
		}
		
		/// <summary>
		/// The match ignores case: "TRUE" or "1" give true, and "False" or "0" give false. Null or
		/// any other text, e.g. "yes", returns bDefault.
		/// </summary>
		private bool ParseBool(string st, bool bDefault)
		{
			if (st==null)
			{
				return bDefault;
			}
			switch (st.ToLowerInvariant())
			{
			case "true":
			case "1":
				{
					return true;
				}
			case "false":
			case "0":
				{
					return false;
				}
			}
			return bDefault;
		}
		
		/// <summary>
		/// Null, empty or unparseable text returns nDefault. For example, "12" gives 12, while
		/// "abc" or the overflowing "99999999999" throw inside int.Parse and are caught.
		/// </summary>
		private int ParseInt(string st, int nDefault)
		{
			try
			{
				if (st == null || st=="")
				{
					return nDefault;
				}
				return int.Parse(st);
			}
			catch
			{
				return nDefault;
			}			
        }

        #region implement IConnector2
		public System.Collections.ArrayList AdditionalInterfaces
		{
			get
			{
				// A fresh ArrayList is built on each call, so callers may change it without
				// touching the connector's own list.
				System.Collections.ArrayList connectors = new System.Collections.ArrayList();
				connectors.AddRange(_alAdditionalInterfaces);
				return connectors;
			}
        }
        #endregion


        #region IConnector7+ not implementd
        public bool HideInStatusPage
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public string[] AllowedPages
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        #endregion


        #region IConnector6 not implemented
        public bool AlwaysMapping
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }
        #endregion


        #region IConnector5 not implemented
        public string Client
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public uint MaxInputSize
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public uint MaxOutputSize
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public uint MaxInOutputSize
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public Guid ClientTypeGuid
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public string ClientConnectorInterface
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public int ClientConnectorId
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public IIoModuleIterator CreateModuleIterator()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string IoUpdateTask
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public IDeviceObject GetHost()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion


        #region ImplementIConnector4
        public IDriverInfo DriverInfo 
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }
        #endregion

        #region IConnector4 not yet implemented
        public IDeviceIdentification[] AllowOnlyDevices
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");             
            }
        }
        #endregion
		
        #region IConnector3 implementation
		/// <summary>
		/// Returns null while the owner has no device object; CustomItems, Adapters and
		/// HostParameterSet check for that.
		/// </summary>
		public PELTELOR.ElreVia.DeviceObject.IDeviceObject GetDeviceObject()
		{
			return _owner.DeviceObject;
		}
		#endregion


		#endregion //Methods

		#region Properties

        #region implement IConnector2

		public bool NeedsBusCycle
		{
			get 
			{
				return _bNeedsBusCycle;
			}
			set 
			{
				_bNeedsBusCycle = value;
			}
        }

        /// <summary>
        /// Not read from XML; stays Guid.Empty until a caller sets it.
        /// </summary>
        public Guid BusCycleTaskGuid
        {
            get
            {
                return _guidBusCycleTask;
            }
            set
            {
                _guidBusCycleTask = value;
            }
        }

        /// <summary>
        /// Finds the connector with the same ConnectorId on the owner's current device object and
        /// returns its items. With no device object or no match, an EmptyCustomItemsList is
        /// returned rather than null.
        /// </summary>
        public ICustomItemList CustomItems
		{
			get 
			{
                IDeviceObject dev = _owner.DeviceObject;
                if (dev != null)
                {
                    foreach (IConnector2 connector in dev.Connectors)
                    {
                        if (connector.ConnectorId == ConnectorId)
                        {
                            return connector.CustomItems;
                        }
                    }
                }
                return new EmptyCustomItemsList();
			}
        }

        public int ModuleType
        {
            // The stored ushort widens to int, so results lie in 0–65535.
            get { return _usModuleType; }
        }

        public string Interface
        {
            get { return _stInterface; }
	    }

        /// <summary>
        /// Returns an empty string when the element had no InterfaceName child.
        /// </summary>
        public string VisibleInterfaceName
        {
            get
            {
                if (_visibleInterfaceName != null)
                {
                    return _strings.GetString(_visibleInterfaceName);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public ConnectorRole ConnectorRole
        {
            get { return _role; }
        }

        /// <summary>
        /// Uses the same lookup as CustomItems, but returns null when nothing matches.
        /// </summary>
        public IAdapterList Adapters
        {
            get 
            {
                IDeviceObject dev = _owner.DeviceObject;
                if (dev != null)
                {
                    foreach (IConnector2 connector in dev.Connectors)
                    {
                        if (connector.ConnectorId == ConnectorId)
                        {
                            return connector.Adapters;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The first non-null result is cached. While the lookup yields null, every call searches
        /// the device object's connectors again.
        /// </summary>
        public IParameterSet HostParameterSet
        {
            get
            {
                if (_hostParameterSet != null)
                {
                    return _hostParameterSet;
                }

                IDeviceObject dev = _owner.DeviceObject;
                if (dev != null)
                {
                    foreach (IConnector connector in dev.Connectors)
                    {
                        if (connector.ConnectorId == ConnectorId)
                        {
                            _hostParameterSet = connector.HostParameterSet;
                            break;
                        }
                    }
                }

                return _hostParameterSet;
            }
        }

        public bool IsExplicit
        {
            get { return _bExplicit; }
        }

        public int HostPath
        {
            get { return _nHostPath; }
        }

        public int ConnectorId
        {
            get { return _nConnectorId; }
        }
#endregion
        #endregion //Properties

        #region Fields

        private ushort _usModuleType;
        private string _stInterface = "";
		private StringRef _visibleInterfaceName;
        private ConnectorRole _role;
		private DeviceDescriptionBase _owner;
		/// <summary>
		/// Holds the AdditionalInterface names in document order; it is exposed only as a copy.
		/// </summary>
		private LList<string> _alAdditionalInterfaces = new LList<string>();
		private bool _bNeedsBusCycle;
		/// <summary>
		/// Filled lazily by HostParameterSet.
		/// </summary>
		private IParameterSet _hostParameterSet;
        private int _nConnectorId = -1;
        private int _nHostPath = -1;
		private bool _bExplicit;

		private LocalizedStringTable _strings;
		private Guid _guidBusCycleTask = Guid.Empty;
        #endregion //Fields
    }
    
    #region class ConnectorList

	/// <summary>
	/// Stores connectors in the order they were added. It reports itself as not synchronized and
	/// hands out the underlying list's SyncRoot for callers that lock themselves.
	/// </summary>
	public class ConnectorList : IConnectorCollection
	{
		#region Methods

		public void Add(IConnector connector)
		{
			_alConnectors.Add(connector);
		}
		#endregion //Methods

		#region Properties

		public IConnector this[int nIndex]
		{
			get 
			{
				return (IConnector)_alConnectors[nIndex];
			}
        }
        #endregion //Properties

		#region Fields

		private LList<IConnector> _alConnectors = new LList<IConnector>();
		#endregion //Fields
		#region ICollection Members

		public bool IsSynchronized
		{
			get { return false;}
		}

		public int Count
		{
			get { return _alConnectors.Count; }
		}

		public void CopyTo(Array array, int index)
		{
			((ICollection)_alConnectors).CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return ((ICollection)_alConnectors).SyncRoot; }
		}
		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return _alConnectors.GetEnumerator();
		}

		#endregion
    }
    #endregion
}
