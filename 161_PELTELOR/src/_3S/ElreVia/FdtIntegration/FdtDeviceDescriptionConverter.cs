using System;
using System.Linq;
using System.Xml;
using System.IO;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>
    /// Class FdtDeviceDescriptionConverter.
    /// </summary>
    public class FdtDeviceDescriptionConverter : IDeviceDescriptionConverter3, IDeviceDescriptionConverter2, IDeviceDescriptionConverter
    {
        /// <summary>
        /// Gets the device description count.
        /// </summary>
        /// <value>The device description count.</value>
        public int DeviceDescriptionCount
        {
            // At most one description is held, from the last successful ReImport.
            get { return (_xmlCurrentReImport != null) ? 1 : 0; }
        }

        /// <summary>
        /// Gets the responsible device types.
        /// </summary>
        /// <value>The responsible device types.</value>
        public uint[] ResponsibleDeviceTypes
        {
            get { return new uint[] { 4055u, 4057u, 4056u }; }
        }

        /// <summary>
        /// Checks the update import file.
        /// </summary>
        /// <param name="PluginVersionInstalled">The plugin version installed.</param>
        /// <param name="devdesc">The devdesc.</param>
        /// <returns><c>true</c> if the installed description was imported with an older plugin version, <c>false</c> otherwise.</returns>
        public bool CheckUpdateImportFile(System.Version PluginVersionInstalled, PELTELOR.ElreVia.DeviceObject.IDeviceDescription devdesc)
        {
            // Only this vendor's descriptions are ever updated; null descriptions or infos count
            // as not needing an update.
            if ((devdesc == null) || (devdesc.DeviceInfo == null) || (devdesc.DeviceInfo.Vendor != "Zallanex Electric"))
            {
                return false;
            }

            if (PluginVersionInstalled < DEVDESC_IMPORT_PLUGIN_VERSION)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts the re import.
        /// </summary>
        public void StartReImport()
        {
        }

        /// <summary>
        /// Ends the re import.
        /// </summary>
        public void EndReImport()
        {
        }

        /// <summary>
        /// Gets the import plugin version.
        /// </summary>
        /// <param name="devdesc">The devdesc.</param>
        /// <returns><see cref="System.Version"/>.</returns>
        public System.Version GetImportPluginVersion(IDeviceDescription devdesc)
        {
            return DEVDESC_IMPORT_PLUGIN_VERSION;
        }
        /// <summary>
        /// The import plugin version
        /// </summary>
        readonly System.Version DEVDESC_IMPORT_PLUGIN_VERSION = new System.Version("3.5.7.20");
        /// <summary>
        /// The _XML current re import
        /// </summary>
        private XmlDocument _xmlCurrentReImport = null;


        /// <summary>
        /// Re-Imports the specified devide description to the device repository.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="stStreamName"></param>
        /// <param name="devdesc"></param>
        /// <returns></returns>
        public bool ReImport(Stream stream, string stStreamName, IDeviceDescription devdesc)
        {
            // Cleared first so a failed re-import never hands out the previous document.
            _xmlCurrentReImport = null;
            bool bReturn = false;

            if ((devdesc != null) && (devdesc.DeviceInfo != null) && (devdesc.DeviceInfo.Vendor == "Zallanex Electric"))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // A null resolver keeps Load from fetching external entities or schemas.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(stream);
                    XmlNodeList xmlListDeviceDescription = xmlDoc.GetElementsByTagName("DeviceDescription");

                    if (xmlListDeviceDescription != null && xmlListDeviceDescription.Count == 1)
                    {
                        // Non-element child nodes such as comments are skipped.
                        foreach (XmlElement xmlDevice in xmlListDeviceDescription[0].ChildNodes.OfType<XmlElement>())
                        {
                            if (xmlDevice.Name == "Device")
                            {
                                foreach (XmlElement xmlDeviceIdentification in xmlDevice.ChildNodes.OfType<XmlElement>())
                                {
                                    if (xmlDeviceIdentification.Name == "DeviceIdentification")
                                    {
                                        XmlNodeList xmlListBoundDeviceId = xmlDeviceIdentification.GetElementsByTagName("Id");

                                        if (xmlListBoundDeviceId != null && xmlListBoundDeviceId.Count == 1)
                                        {
                                            string stDeviceId = xmlListBoundDeviceId[0].FirstChild.Value;

                                            // Only an id ending in "_<integer>" is rewritten, e.g.
                                            // "A1_X.Y_2" becomes "A1_X.Y"; ids without such a
                                            // suffix leave the result false.
                                            int nPos = stDeviceId.LastIndexOf("_");

                                            if (nPos > -1)
                                            {
                                                string stDeviceIndex = stDeviceId.Substring(nPos + 1);
                                                int nDeviceIndex = -1;

                                                if (Int32.TryParse(stDeviceIndex, out nDeviceIndex) == true)
                                                {
                                                    stDeviceId = stDeviceId.Substring(0, nPos);
                                                    xmlListBoundDeviceId[0].FirstChild.Value = stDeviceId;
                                                    // The version element is added under the root in the
                                                    // device's namespace so the repository records the
                                                    // newer import version.
                                                    XmlNode xmlOEMDevVer = xmlDoc.CreateNode(XmlNodeType.Element, "ImportPluginVersion", xmlDevice.NamespaceURI);
                                                    xmlOEMDevVer.InnerText = DEVDESC_IMPORT_PLUGIN_VERSION.ToString();
                                                    xmlListDeviceDescription[0].AppendChild(xmlOEMDevVer);
                                                    _xmlCurrentReImport = xmlDoc;
                                                    bReturn = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch { }
            }

            return bReturn;
        }
        /// <summary>
        /// Imports the specified device description to the device repository.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="stStreamName"></param>
        /// <param name="handler"></param>
        /// <returns></returns>
        public bool Import(Stream stream, string stStreamName, DeviceConverterNotificationHandler handler)
        {
            return true;
        }
        /// <summary>
        /// Cleans up the converter.
        /// </summary>
        public void CleanUp()
        {
            _xmlCurrentReImport = null;
        }

        /// <summary>
        /// Retrieves the import result as stream.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public string GetDeviceDescription(int nIndex, Stream stream)
        {
            if (nIndex == 0 && _xmlCurrentReImport != null)
            {
                _xmlCurrentReImport.Save(stream);
                return "OK";
            }

            // Any index other than 0, or no pending document, yields this failure text instead of
            // "OK".
            return "EPIC_FAIL";
        }

        /// <summary>
        /// Standard import function without notification handler.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="stStreamName">The stream name.</param>
        /// <returns>Always <c>true</c>.</returns>
        public bool Import(Stream stream, string stStreamName)
        {
            return true;
        }
    }
}
