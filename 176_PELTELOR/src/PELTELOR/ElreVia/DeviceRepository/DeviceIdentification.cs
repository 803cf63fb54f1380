using PELTELOR.ElreVia.Core.Device;
using System;
using System.Diagnostics;
using System.Linq;
using System.Xml;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>
    /// Compare only importants elements in device and module identification. 
    /// It corresponds to the sorting order in the repository.
    /// </summary>
    public class DeviceIdentificationComparer
    {
        /// <summary>
        /// Calculates a hash code for an IDeviceIdentification or IModuleIdentification.
        /// </summary>
        public static int GetHashCodeStatic(IDeviceIdentification deviceId)
        {
            int hashcode = deviceId.Type.GetHashCode()
                ^ deviceId.Id.GetHashCode()
                ^ deviceId.Version.GetHashCode();
            // A module adds its ModuleId so a module and its parent device usually hash
            // differently.
            if (deviceId is IModuleIdentification)
                hashcode = hashcode ^ ((IModuleIdentification)deviceId).ModuleId.GetHashCode();
            return hashcode;
        }

        /// <summary>
        /// Orders by Id, then Type, then Version, then ModuleId; a plain device sorts before any
        /// module of the same device.
        /// </summary>
        public static int CompareStatic(IDeviceIdentification x,
            IDeviceIdentification y)
        {
            int compareResult = x.Id.CompareTo(y.Id);

            if (compareResult == 0)
            {
                compareResult = x.Type.CompareTo(y.Type);
                if (compareResult == 0)
                {
                    Version v1, v2;
                    v1 = DeviceIdentification.ParseVersion(x.Version);
                    v2 = DeviceIdentification.ParseVersion(y.Version);

                    // When both versions parse, compare numerically so "1.10" sorts after "1.9";
                    // otherwise fall back to ordinal-culture string comparison of the raw text.
                    if (v1 != null && v2 != null)
                    {
                        if (v1 < v2)
                            compareResult = -1;
                        else if (v1 == v2)
                            compareResult = 0;
                        else
                            compareResult = 1;
                    }
                    else
                        // compare at least the string
                        compareResult = x.Version.CompareTo(y.Version);

                    if (compareResult == 0)
                    {
                        IModuleIdentification moduleX, moduleY;
                        moduleX = x as IModuleIdentification;
                        moduleY = y as IModuleIdentification;

                        // Module versus plain device: the module is larger (1), the plain device
                        // smaller (-1).
                        if (moduleX != null)
                        {
                            if (moduleY == null)
                                compareResult = 1;
                            else
                                compareResult = moduleX.ModuleId.CompareTo(moduleY.ModuleId);
                        }
                        else if (moduleY != null)
                            compareResult = -1;
                    }
                }
            }

            return compareResult;
        }
    }


    /// <summary>
    /// This class uniquly idenitifies a device profile as stored within the repository.
    /// </summary>
    public class DeviceIdentification : IDeviceIdentification
    {
        #region Member fields

        int _nType;
        /// <summary>
        /// Empty defaults keep CompareTo from failing on null when the XML lacks an Id or Version
        /// element.
        /// </summary>
        string _stId                = ""; // guarantee the correct comparison in comparer
        string _stVersion           = "";

        #endregion

        #region Constructors

        /// <summary>
        /// Create a new device identification that is build out of the passed information
        /// </summary>
        /// <param name="nType">The device type (here will be no validation be done, that type has a correct value)</param>
        /// <param name="stId">The device id</param>
        /// <param name="stVersion">The device version</param>
        public DeviceIdentification(int nType, string stId, string stVersion)
        {
            _nType      = nType;
            // Interned because many profiles share the same ids and versions; string.Intern throws
            // on null, so callers must pass non-null strings.
            _stId       = string.Intern(stId);
            _stVersion  = string.Intern(stVersion);
        }

        /// <summary>
        /// Create a new device identification from the passed xml information
        /// </summary>
        /// <param name="xnDeviceIdentification">Identifies with the node that was read from the xml file and will contain the device identification information.</param>
        public DeviceIdentification(XmlNode xnDeviceIdentification)
        {
            XmlNodeReader reader        = new XmlNodeReader(xnDeviceIdentification);
            // Moves the fresh reader onto the DeviceIdentification element that
            // ReadDeviceIdentification expects as its current node.
            reader.Read();
            ReadDeviceIdentification(reader);
        }

        /// <summary>
        /// Create a new device identification form the passed xml reader.
        /// </summary>
        /// <param name="reader">An existing xml reader that contains the device identification information at its current reader position.</param>
        public DeviceIdentification(XmlReader reader)
        {
            ReadDeviceIdentification(reader);
        }

        #endregion

        #region Reader methods

        /// <summary>
        /// Internal worker function that parses the device identification information from the 
        /// given xml reader.
        /// </summary>
        /// <param name="reader"></param>
        void ReadDeviceIdentification(XmlReader reader)
        {
            Debug.Assert(reader.Name.Equals("DeviceIdentification"));
            Debug.Assert(reader.NodeType == XmlNodeType.Element);

            // An empty element is rejected, so the following check is always true here.
            if (reader.IsEmptyElement)
                throw new XmlException("Node 'DeviceIdentification' must not be empty");

            if (!reader.IsEmptyElement)
            {
                reader.Read();

                while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "Type":
                                {
                                    // Type must be a plain integer after trimming; int.Parse
                                    // throws FormatException or OverflowException otherwise.
                                    string read = reader.ReadElementString().Trim();
                                    _nType = int.Parse(read);
                                }
                                break;

                            case "Id":
                                this._stId = string.Intern(reader.ReadElementString().Trim());
                                break;

                            case "Version":
                                // Version is not trimmed, unlike Id, so surrounding whitespace
                                // stays part of the version text.
                                this._stVersion = string.Intern(reader.ReadElementString());
                                break;
                            default:
                                // Unknown child elements go to the virtual hook; derived classes
                                // may read them, the base skips them.
                                ReadUnhandledNode(reader);
                                break;
                        }
                    }
                    else
                        reader.Skip();
                }
            }

            // move to next node
            reader.Read();
        }

        #endregion // Reader methods


        public override bool Equals(object obj)
        {
            // The cast throws for objects that are not IDeviceIdentification, and a null argument
            // fails inside the comparer.
            return 0 == DeviceIdentificationComparer.CompareStatic(this, (IDeviceIdentification)obj);
        }

        public override int GetHashCode()
        {
            return DeviceIdentificationComparer.GetHashCodeStatic(this);
        }

        #region IDeviceIdentification Members
        /// <summary>
        /// Get the desribed device type as passed within the constructor of this class.
        /// </summary>
        public int Type
        {
            get { return _nType; }
        }

        /// <summary>
        /// Get the desribed device id as passed within the constructor of this class.
        /// </summary>
        public string Id
        {
            get { return _stId; }
        }

        /// <summary>
        /// Get the desribed device version as passed within the constructor of this class.
        /// </summary>
        public string Version
        {
            get { return _stVersion; }
        }

        /// <summary>
        /// Must consume the whole current element, or the reading loop would stall on it.
        /// </summary>
        protected virtual void ReadUnhandledNode(XmlReader reader)
        {
            reader.Skip();
        }

        /// <summary>
        /// Helper that parses a version string.
        /// </summary>
        /// <returns> Returns null, if version could not be parsed.</returns>
        internal static Version ParseVersion(string stVersion)
        {
            Version v;
            if (System.Version.TryParse(stVersion, out v))
                return v;
            else
                return null;
        }
        #endregion
    }


    public class ModuleIdentification : DeviceIdentification, IModuleIdentification
    {
        private string _stModuleId = "";

        public ModuleIdentification(IDeviceIdentification deviceId, string stModuleId)
            : base(deviceId.Type, deviceId.Id, deviceId.Version)
        {
            // A module identification is the device identification plus a module id; all four
            // fields take part in equality.
            _stModuleId = string.Intern(stModuleId);
        }

        #region IModuleIdentification Members

        public string ModuleId
        {
            get
            {
                return _stModuleId;
            }
        }

        #endregion

        public override bool Equals(object obj)
        {
            return 0 == DeviceIdentificationComparer.CompareStatic(this, (IDeviceIdentification)obj);
        }

        public override int GetHashCode()
        {
            return DeviceIdentificationComparer.GetHashCodeStatic(this);
        }
    }
}
