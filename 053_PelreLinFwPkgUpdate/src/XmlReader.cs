using System;
using System.Linq;
using System.Xml;
using PelreLin.FwPkg.Update.Contract;

namespace PelreLin.FwPkg.Update
{
    /// <summary>
    /// Reads manifest fields by XPath; every reader returns a fallback (empty string, default,
    /// false) instead of throwing when a node is missing.
    /// </summary>
    class XmlReader
    {
        /// <summary>
        /// Read the location where the package file is to be created.
        /// </summary>
        /// <param name="rootNode">The root node</param>
        /// <returns>The location for package file.</returns>
        public string ReadPackageOutputPath(XmlNode rootNode)
        {
            XmlNode packagePathNode = rootNode.SelectSingleNode(GlobalConstants.PACKAGE_OUTPUT_PATH_XPATH);
            return packagePathNode == null ? string.Empty : packagePathNode.InnerXml;
        }

        /// <summary>
        /// Gets the default destination folder of firmware package.
        /// </summary>
        /// <param name="rootNode">The root node</param>
        /// <returns>The default target folder.</returns>              
        public string ReadDesitination(XmlNode rootNode)
        {
            // The default applies only when the destination node is absent; a present but empty
            // node yields an empty string, not the default.
            string targetFolder = GlobalConstants.DEFAULT_TARGET_FOLDER;

            XmlNode destinationNode = rootNode.SelectSingleNode(GlobalConstants.DESTINATION_XPATH);
            if (destinationNode != null)
            {
                targetFolder = destinationNode.InnerXml;
            }

            return targetFolder;
        }

        /// <summary>
        /// Read the Device Id information from the xml node.
        /// </summary>
        /// <param name="rootNode">The root node</param>
        /// <returns>The device identification.</returns>
        public IDiaDeviceIdentification ReadDeviceIdentification(XmlNode rootNode)
        {
            var deviceIDInfo = new DiaDeviceIdentification();

            XmlNode typeNode = rootNode.SelectSingleNode(GlobalConstants.DEVICE_TYPE_XPATH);
            if (typeNode != null)
            {
                // A missing or non-numeric type leaves Type at its default; no error is reported.
                if (int.TryParse(typeNode.InnerXml, out int deviceType))
                {
                    deviceIDInfo.Type = deviceType;
                }
            }

            var idNode = rootNode.SelectSingleNode(GlobalConstants.DEVICE_ID_XPATH);
            deviceIDInfo.Id = idNode == null ? string.Empty : idNode.InnerXml;

            XmlNode versionNode = rootNode.SelectSingleNode(GlobalConstants.DEVICE_VERSION_XPATH);
            deviceIDInfo.Version = versionNode == null ? string.Empty : versionNode.InnerXml;

            XmlNode fwVersionNode = rootNode.SelectSingleNode(GlobalConstants.REQUIRED_FW_VERSION_XPATH);
            deviceIDInfo.RequiredFWVersion = fwVersionNode == null ? string.Empty : fwVersionNode.InnerXml;

            XmlNode categoryNode = rootNode.SelectSingleNode(GlobalConstants.DEVICE_CATEGORY_XPATH);
            deviceIDInfo.DeviceCategory = categoryNode == null ? string.Empty : categoryNode.InnerXml;

            XmlNode vendorIdNode = rootNode.SelectSingleNode(GlobalConstants.VENDOR_ID_XPATH);
            deviceIDInfo.VendorId = vendorIdNode == null ? string.Empty : vendorIdNode.InnerXml;

            XmlNode prodCodeNode = rootNode.SelectSingleNode(GlobalConstants.PRODUCT_CODE_XPATH);
            deviceIDInfo.ProductCode = prodCodeNode == null ? string.Empty : prodCodeNode.InnerXml;

            XmlNode verNoNode = rootNode.SelectSingleNode(GlobalConstants.REVISION_NO_XPATH);
            deviceIDInfo.RevisionNo = verNoNode == null ? string.Empty : verNoNode.InnerXml;

            return deviceIDInfo;
        }

        /// <summary>
        /// Read the package identification information from the xml node.
        /// </summary>
        /// <param name="rootNode">The root node</param>
        /// <returns>The package identification.</returns>
        public IPackageIdentification ReadPackageIdentification(XmlNode rootNode)
        {
            var packageInfo = new PackageIdentification();

            XmlNode packageIDNode = rootNode.SelectSingleNode(GlobalConstants.PACKAGE_Id_XPATH);
            // A missing or malformed GUID leaves Id at its default, so callers cannot tell absent
            // from invalid.
            if (packageIDNode != null && Guid.TryParse(packageIDNode.InnerXml, out Guid id))
            {
                packageInfo.Id = id;
            }

            XmlNode vendorNode = rootNode.SelectSingleNode(GlobalConstants.VENDOR_XPATH);
            packageInfo.Vendor = vendorNode == null ? string.Empty : vendorNode.InnerXml;

            XmlNode nameNode = rootNode.SelectSingleNode(GlobalConstants.PACKAGE_NAME_XPATH);
            packageInfo.Name = nameNode == null ? string.Empty : nameNode.InnerXml;

            XmlNode versionNode = rootNode.SelectSingleNode(GlobalConstants.PACKAGE_VERSION_XPATH);
            if (versionNode != null && Version.TryParse(versionNode.InnerXml, out Version version))
            {
                packageInfo.Version = version;
            }

            return packageInfo;
        }

        /// <summary>
        /// Read the protected information from the manifest root node
        /// </summary>
        /// <param name="manifestXml">The manifest xml</param>
        /// <param name="salt">The salt string</param>
        /// <param name="hash">The hash string</param>
        /// <returns>True if both salt and hash were found.</returns>
        public bool ReadProtectedInfo(XmlDocument manifestXml, out string salt, out string hash)
        {
            // DocumentElement is dereferenced directly, so a document with no root element throws
            // here.
            XmlNode saltNode = manifestXml.DocumentElement.SelectSingleNode(GlobalConstants.SALT_XPATH);
            XmlNode hashNode = manifestXml.DocumentElement.SelectSingleNode(GlobalConstants.HASH_XPATH);

            // Salt and hash are treated as a pair: if either is missing, both outputs are cleared
            // and false is returned.
            if (saltNode == null || hashNode == null)
            {
                salt = string.Empty;
                hash = string.Empty;
                return false;
            }

            salt = saltNode.InnerXml;
            hash = hashNode.InnerXml;
            return true;
        }

        /// <summary>
        /// Reads the overwrite node.
        /// </summary>
        /// <param name="rootNode">The root node.</param>
        /// <returns>The slave need overwrite.</returns>
        public bool ReadOverwriteInfo(XmlNode rootNode)
        {
            XmlNode overwriteNode = rootNode.SelectSingleNode(GlobalConstants.OVERWRITE_XPATH);
            if (overwriteNode == null)
            {
                return false;
            }
            // bool.TryParse accepts only "true"/"false" ignoring case and surrounding whitespace;
            // "1" or "yes" count as false.
            if (bool.TryParse(overwriteNode.InnerXml, out bool slaveNeedOverwrite))
            {
                return slaveNeedOverwrite;
            }
            return false;
        }
        /// <summary>
        /// Reads the source node.
        /// </summary>
        /// <param name="rootNode">The root node.</param>
        /// <returns>The source node information.</returns>
        public string ReadSourceInfo(XmlNode rootNode)
        {
            XmlNode sourceNode = rootNode.SelectSingleNode(GlobalConstants.SOURCE_XPATH);
            if (sourceNode == null)
            {
                return string.Empty;
            }
            return sourceNode.InnerXml;
        }
    }
}
