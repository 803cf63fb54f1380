// Written for this build: part of the device repository plug-in's code that was not shipped with 176 (the store of a repository
// source in a folder). A description is stored as device.xml, with the files it refers to, in the folder that the part's own code
// (ProjectArchiveCategory, the re-import) computes for a device: Path.Combine(<folder>, "<type>\<id>\<version>\") with id and
// version escaped as that code escapes them (nested folders on Windows; one folder of that name under Mono). Vendor descriptions
// are kept in <folder>/Vendors/<vendor id>/sdd.xml, the cache of the folder in <folder>/devicecache.xml.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>Reads and writes the device and vendor descriptions of a repository source whose location is a folder.</summary>
    internal static class FileSystemRepository
    {
        /// <summary>The name of the key container whose key signed descriptions are checked with.</summary>
        internal const string SIGNATURE = "ElreViaDeviceRepositorySignature";

        const string DEVICE_FILE = "device.xml";
        const string VENDOR_FILE = "sdd.xml";
        const string VENDOR_FOLDER = "Vendors";

        /// <summary>
        /// The key of encrypted device descriptions. It is not part of this build, so an encrypted description cannot be read.
        /// </summary>
        internal static byte[] DEVICEKEY
        {
            get { throw new NotSupportedException("Encrypted device descriptions cannot be read: the key is not part of this build."); }
        }

        /// <summary>Encrypted device descriptions are not read by this build (see <see cref="DEVICEKEY"/>).</summary>
        internal static void Decrypt(XmlDocument document, SymmetricAlgorithm key)
        {
            throw new NotSupportedException("Encrypted device descriptions cannot be read: the key is not part of this build.");
        }

        /// <summary>Whether the document carries a signature that the key confirms.</summary>
        internal static bool VerifyXml(XmlDocument document, RSA key)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            if (key == null)
                throw new ArgumentNullException("key");
            XmlNodeList signatures = document.GetElementsByTagName("Signature");
            if (signatures.Count != 1)
                return false;
            var signedXml = new SignedXml(document);
            signedXml.LoadXml((XmlElement)signatures[0]);
            return signedXml.CheckSignature(key);
        }

        /// <summary>Makes a device id or version usable as a folder name: letters, digits and "_-. " stay, every other character becomes its UTF-8 bytes as %XX.</summary>
        internal static string EscapeString(string st)
        {
            if (st == null)
                return string.Empty;
            var sb = new StringBuilder(st.Length * 2);
            foreach (char c in st)
            {
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "_-. ".IndexOf(c) >= 0)
                    sb.Append(c);
                else
                    foreach (byte b in Encoding.UTF8.GetBytes(new[] { c }))
                        sb.AppendFormat("%{0:X2}", b);
            }
            return sb.ToString();
        }

        /// <summary>The folder of the source.</summary>
        internal static string GetRootFolder(IRepositorySource src)
        {
            if (src == null)
                throw new ArgumentNullException("src");
            return new Uri(src.LocationUrl).LocalPath;
        }

        /// <summary>The path of the stored description of the device (of a module: of its device).</summary>
        internal static string GetPath(IRepositorySource src, IDeviceIdentification device)
        {
            return Path.Combine(GetDeviceFolder(src, device), DEVICE_FILE);
        }

        static string GetDeviceFolder(IRepositorySource src, IDeviceIdentification device)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            return Path.Combine(GetRootFolder(src), device.Type.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\\" + EscapeString(device.Id) + "\\" + EscapeString(device.Version) + "\\");
        }

        /// <summary>The path of a file that the device's description refers to.</summary>
        internal static string GetFilePath(IRepositorySource src, IDeviceIdentification device, string stFileName)
        {
            return Path.Combine(GetDeviceFolder(src, device), stFileName.Replace('\\', Path.DirectorySeparatorChar));
        }

        /// <summary>Opens a file that the device's description refers to; null when it is not there.</summary>
        internal static Stream OpenLocalFile(IRepositorySource src, IDeviceIdentification device, string stFileName)
        {
            string stPath = GetFilePath(src, device, stFileName);
            return File.Exists(stPath) ? File.OpenRead(stPath) : null;
        }

        /// <summary>
        /// Stores the description read from the stream (from its position) in the folder of its device, with the files it
        /// refers to, taken from <paramref name="stSourceFolder"/>; returns the stored description. An installed description
        /// of the same device is replaced.
        /// </summary>
        internal static DeviceDescription ImportDevice(Stream stream, IRepositorySource src, DeviceDescription devDesc, string stSourceFolder, bool bReImport, Guid converterFactoryGuid)
        {
            string stFolder = GetDeviceFolder(src, devDesc.DeviceIdentification);
            Directory.CreateDirectory(stFolder);
            var document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(stream);
            document.Save(Path.Combine(stFolder, DEVICE_FILE));

            // The files of the description's file tables and the source files a converter asked to keep.
            var files = new LList<string>();
            foreach (XmlNode node in document.GetElementsByTagName("LocalFile"))
            {
                string stName = node.InnerText.Trim();
                if (stName.Length > 0 && !files.Contains(stName))
                    files.Add(stName);
            }
            foreach (string stName in DeviceDescriptionFile.AdditionalFiles.Keys)
            {
                if (!files.Contains(stName))
                    files.Add(stName);
            }
            if (!string.IsNullOrEmpty(stSourceFolder))
            {
                foreach (string stName in files)
                {
                    string stRelative = stName.Replace('\\', Path.DirectorySeparatorChar);
                    string stSource = Path.Combine(stSourceFolder, stRelative);
                    string stTarget = Path.Combine(stFolder, stRelative);
                    if (File.Exists(stSource) && !string.Equals(Path.GetFullPath(stSource), Path.GetFullPath(stTarget), StringComparison.Ordinal))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(stTarget));
                        File.Copy(stSource, stTarget, true);
                    }
                }
            }
            return DeviceDescriptionFile.LoadDeviceDescription(Path.Combine(stFolder, DEVICE_FILE), src);
        }

        /// <summary>Deletes the stored description of the device with its files, and the folders left empty above it.</summary>
        internal static void RemoveDevice(IRepositorySource src, IDeviceIdentification device)
        {
            string stFolder = GetDeviceFolder(src, device).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (Directory.Exists(stFolder))
                Directory.Delete(stFolder, true);
            string stRoot = Path.GetFullPath(GetRootFolder(src)).TrimEnd(Path.DirectorySeparatorChar);
            for (string stParent = Path.GetDirectoryName(stFolder); stParent != null && Directory.Exists(stParent)
                && Path.GetFullPath(stParent).TrimEnd(Path.DirectorySeparatorChar) != stRoot; stParent = Path.GetDirectoryName(stParent))
            {
                if (Directory.GetFileSystemEntries(stParent).Length > 0)
                    break;
                Directory.Delete(stParent);
            }
        }

        /// <summary>A reader on the stored description of the device; null when the source has none.</summary>
        internal static XmlReader GetXmlDeviceDescription(IRepositorySource src, IDeviceIdentification device)
        {
            string stPath = GetPath(src, device);
            return File.Exists(stPath) ? DeviceDescriptionFile.GetXmlDeviceDescription(stPath) : null;
        }

        /// <summary>The devices of the source's cache file; null when it has none (or cannot be read).</summary>
        internal static DeviceCollection GetAllDevicesFromCache(IRepositorySource src)
        {
            string stPath = DeviceRepository.GetDeviceCachePath(src);
            if (string.IsNullOrEmpty(stPath) || !File.Exists(stPath))
                return null;
            var devices = new DeviceCollection();
            try
            {
                using (FileStream stream = File.OpenRead(stPath))
                using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { XmlResolver = null }))
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == "Devices")
                        {
                            using (XmlReader entry = reader.ReadSubtree())
                            {
                                entry.Read();
                                devices.Add(DeviceDescriptionFile.ReadDeviceDescription(entry, src));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
                return null;
            }
            var source = src as RepositorySource;
            if (source != null)
                source.LastCacheWrite = File.GetLastWriteTime(stPath);
            return devices;
        }

        /// <summary>Reads every stored description of the source (descriptions that cannot be read are left out).</summary>
        internal static DeviceCollection GetAllDevices(IRepositorySource src, IProgressCallback progress)
        {
            var devices = new DeviceCollection();
            string stRoot = GetRootFolder(src);
            if (!Directory.Exists(stRoot))
                return devices;
            foreach (string stPath in Directory.GetFiles(stRoot, DEVICE_FILE, SearchOption.AllDirectories))
            {
                if (progress != null)
                    progress.TaskProgress(stPath);
                try
                {
                    devices.Add(DeviceDescriptionFile.LoadDeviceDescription(stPath, src));
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex);
                }
            }
            return devices;
        }

        static string GetVendorPath(IRepositorySource src, int nVendorId)
        {
            return Path.Combine(GetRootFolder(src), VENDOR_FOLDER, nVendorId.ToString(System.Globalization.CultureInfo.InvariantCulture), VENDOR_FILE);
        }

        /// <summary>Stores the vendor description read from the stream (from its position).</summary>
        internal static void ImportVendorDescription(Stream stream, IRepositorySource src, VendorDescription vendorDesc, string stSourcePath)
        {
            string stPath = GetVendorPath(src, vendorDesc.VendorId);
            Directory.CreateDirectory(Path.GetDirectoryName(stPath));
            using (FileStream target = File.Create(stPath))
                stream.CopyTo(target);
        }

        internal static void RemoveVendorDescription(IRepositorySource src, int nVendorId)
        {
            string stFolder = Path.GetDirectoryName(GetVendorPath(src, nVendorId));
            if (Directory.Exists(stFolder))
                Directory.Delete(stFolder, true);
        }

        /// <summary>The stored description of the vendor; null when the source has none.</summary>
        internal static IVendorDescription GetVendorDescription(IRepositorySource src, int nVendorId)
        {
            string stPath = GetVendorPath(src, nVendorId);
            return File.Exists(stPath) ? VendorDescriptionFile.LoadVendorDescription(stPath) : null;
        }

        /// <summary>The stored vendor descriptions of the source (those that cannot be read are left out).</summary>
        internal static LList<IVendorDescription> GetAllVendorDescriptions(IRepositorySource src)
        {
            var vendors = new LList<IVendorDescription>();
            string stFolder = Path.Combine(GetRootFolder(src), VENDOR_FOLDER);
            if (!Directory.Exists(stFolder))
                return vendors;
            foreach (string stVendorFolder in Directory.GetDirectories(stFolder))
            {
                string stPath = Path.Combine(stVendorFolder, VENDOR_FILE);
                if (!File.Exists(stPath))
                    continue;
                try
                {
                    vendors.Add(VendorDescriptionFile.LoadVendorDescription(stPath));
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex);
                }
            }
            return vendors;
        }
    }
}
