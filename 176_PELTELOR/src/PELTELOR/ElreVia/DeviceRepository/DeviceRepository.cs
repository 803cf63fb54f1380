/*
 * Keeps device and vendor descriptions from one or more repository sources and serves lookups from
 * an in-memory DeviceCache, which is saved per source as devicecache.xml. Almost every public
 * member first checks IsInitialized, which also reports false when a cache file changed on disk,
 * and then runs Initialize to rebuild the sources, the category maps and the cache. Imports and
 * removals dispatch on the source URI scheme, where only "file" is handled. They hand the files to
 * FileSystemRepository, update the cache, raise weak events and can save the cache. Saving reruns
 * ReImportDevicesCheck, and ReImportDeviceRepository works through the queue that check builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.IO;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceRepository.DeviceCacheClass;

using System.Collections;             // for ICollection
using System.Xml.Serialization;       // for XmlSerializer

using System.Windows.Forms;

using PELTELOR.ElreVia.FdtCommunicationManager;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;



namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>
    /// Repository which specializes in "INT" devices.
    /// </summary>
    [SystemInterface(typeof(IDeviceRepository))]
    [TypeGuid("{07710466-08C3-40fb-9676-E4A3AEF77B77}")]
    public class DeviceRepository : IDeviceRepository4, IDeviceRepository7
    {
        /// <summary>
        /// Nothing is prepared here. Sources, categories and the device cache are built lazily by
        /// Initialize the first time a public member needs them.
        /// </summary>
        public DeviceRepository()
        {
        }

        // create an identification object for this repository
        public IDeviceIdentification CreateDeviceIdentification
            (int nType,
             string stId,
             string stVersion)
        {
            // Only builds the identification object; nothing is looked up or checked against the
            // repository.
            return new DeviceIdentification(nType, stId, stVersion);
        }

        public IModuleIdentification CreateModuleIdentification
            (int nType,
             string stId,
             string stVersion,
             string stModuleId)
        {
            // The module identification wraps a device identification with the same type, id and
            // version plus the module id. GetDevice relies on this shape to find the owning
            // device.
            return new ModuleIdentification(new DeviceIdentification(nType, stId, stVersion), stModuleId);
        }

        // List of sources this device patch scans
        internal RepositorySourceList SourceList
        {
            // Returns the field as it is, without initializing, so it is null until Initialize has
            // run once; Sources below is the variant that initializes.
            get
            {
                return _sources;
            }
        }

        public IRepositorySourceCollection Sources
        {
            get
            {
                // initialize installation state array
                if (!IsInitialized)
                {
                    Initialize();
                }
                return _sources;
            }
        }

        // load the description
        public IDeviceDescription LoadDevice(string stFile)
        {
            // Opens the file read-only, loads it with the file's directory as source path, and
            // closes it in finally even when loading throws.
            FileStream stream = null;
            try
            {
                // open device-description file
                stream = File.OpenRead(stFile);
                return LoadDevice(stream, Path.GetDirectoryName(stFile));
            }
            finally
            {
                // close file
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        // load the description from a stream
        public IDeviceDescription LoadDevice(Stream stream, string stSourcePath)
        {
            // initialize installation state array
            if (!IsInitialized)
            {
                Initialize();
              }
            // The description is only parsed, with no repository source; it is not stored, cached
            // or announced through an event.
            if (stSourcePath == null)
            {
                stSourcePath = "";
            }
            // load device description
            return DeviceDescriptionFile.LoadDeviceDescription(stream, null);            
        }

        public IDeviceIdentification ImportDevice(string stFile, IRepositorySource src)
        {
            // This overload always saves the device cache after the import.
            return this.ImportDevice(stFile, src, true);
        }

        public IDeviceIdentification ImportDevice(string stFile, IRepositorySource src, bool bSaveDeviceCache)
        {
            FileStream stream = null;
            try
            {
                // open device-description file
                stream = File.OpenRead(stFile);
                // The file's directory becomes the source path, so the import below runs with the
                // working directory set to it.
                return ImportDevice(stream, src, Path.GetDirectoryName(stFile));
            }
            finally
            {
                // close file
                if (stream != null)
                {
                    stream.Close();
                }
                // Runs in finally after the stream is closed, so the cache is written even when
                // the import threw.
                if (bSaveDeviceCache)
                {
                    // save the device cache for each import (this reflects the getDevice behaviour implemented by
                    // the FDT devices import );
                    SaveDeviceCache();
                }
            }
        }

        // import 
        public IDeviceIdentification ImportDeviceNoSaveDeviceCache(string stFile, IRepositorySource src)
        {
            FileStream stream = null;
            try
            {
                // open device-description file
                stream = File.OpenRead(stFile);
                // Passes bReImport as true, uses the current ConverterFactoryGuid and never saves
                // the cache, so a caller importing many files has to call SaveDeviceCache itself.
                return ImportDevice(stream, src, Path.GetDirectoryName(stFile), true, _converterFactoryGuid,false);
            }
            finally
            {
                // close file
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Imports a new device description file into the system repository. The device specified in the description
        /// file will be added to the list.
        /// </summary>
        /// <param name="stream">The devdesc.xml file</param>
        public IDeviceIdentification ImportDevice(Stream stream, IRepositorySource src, string stSourcePath)
        {
            // Plain stream import: it is not a reimport, it uses ConverterFactoryGuid and it does
            // not save the cache.
            return this.ImportDevice(stream, src, stSourcePath, false, this._converterFactoryGuid, false);
        }

        public IDeviceIdentification ImportDevice(Stream stream, IRepositorySource src, string stSourcePath, bool bSaveDeviceCache)
        {
            return this.ImportDevice(stream, src, stSourcePath, false, this._converterFactoryGuid, bSaveDeviceCache);
        }

        /// <summary>
        /// Überladung für ReimportfFunktionalität benötigt.
        /// </summary>
        internal IDeviceIdentification ImportDevice(Stream stream, IRepositorySource src, string stSourcePath, bool bReImport, Guid converterFactoryGuid, bool bSaveDeviceCache)
        {
            // An OEM customization can register a hook that sees the stream first. A false result
            // cancels the import and returns null, while a hook that throws is ignored and the
            // import goes on.
            if (APEnvironment.Engine.OEMCustomization.HasValue("DeviceRepository", "ImportDevice"))
            {
                ImportDeviceDelegate hook = APEnvironment.Engine.OEMCustomization.GetValue("DeviceRepository", "ImportDevice") as ImportDeviceDelegate;
                if (hook != null)
                {
                    // always seek back to the begin
                    long lPos = stream.Position;
                    // The finally restores the position recorded before the hook in all three
                    // outcomes, so the hook may read as much of the stream as it likes.
                    try
                    {
                        if (!hook(stream, src, stSourcePath))
                        {
                            return null;
                        }
                    }
                    catch { } // delegate exception should not abort the process
                    finally { stream.Position = lPos; }
                }
            }
            
            // initialize installation state array
            if (!IsInitialized)
            {
                Initialize();
            }
            if (src == null)
            {
                // A null source means the default repository chosen by Initialize.
                src = _defaultRepository;
            }
            if (stSourcePath == null)
            {
                stSourcePath = "";
            }
            long streamlPosStart;
            DeviceDescription devdesc = null;
            // The working directory of the whole process is switched while importing and restored
            // in finally. If stSourcePath names an existing file, its directory is used. If the
            // target already equals the current directory, strCurrentDirStart is emptied so that
            // finally leaves the directory alone.
            string strCurrentDirStart = System.IO.Directory.GetCurrentDirectory();
            try
            {
                if (!string.IsNullOrEmpty(stSourcePath))
                {
                    String testdir = stSourcePath;
                    if (File.Exists(testdir))
                    {
                        testdir = Path.GetDirectoryName(stSourcePath);
                    }
                    if (testdir != strCurrentDirStart)
                    {
                        // SetCurrentDirectory throws for a directory that does not exist; the
                        // finally then sets the unchanged start directory again.
                        System.IO.Directory.SetCurrentDirectory(testdir);
                    }
                    else
                    {
                        strCurrentDirStart = string.Empty;
                    }
                }
                // since this devdesc has not yet been imported, devdesc will not contain any sources
                // remember to reset stream position afterwards for actual file import
                streamlPosStart = stream.Position;
                XmlDocument xmlDoc = new XmlDocument();
                // Loading the whole stream into an XmlDocument makes malformed XML throw an
                // XmlException before anything is written to the repository.
                xmlDoc.Load(stream);
                stream.Seek(streamlPosStart, SeekOrigin.Begin);

                // Each parse leaves the stream further on, so it is sought back to the recorded
                // start after each one. This temporary description, parsed without a source,
                // supplies the identification that decides the target directory and the event to
                // raise.
                DeviceDescription devDescTemp = DeviceDescriptionFile.LoadDeviceDescription(stream, null);
                stream.Seek(streamlPosStart, SeekOrigin.Begin);

                // LocationUrl must be an absolute URI or the Uri constructor throws. Any scheme
                // other than "file" ends in the exception of the default branch, and the working
                // directory is still restored.
                Uri location = new Uri(src.LocationUrl);
                switch (location.Scheme)
                {
                    case "file":
                        {
                            string testdir = stSourcePath;
                            if (File.Exists(testdir))
                            {
                                testdir = Path.GetDirectoryName(stSourcePath);
                            }
                            // If the directory for this identification already exists, the import
                            // counts as an update and raises DescriptionUpdated; otherwise it
                            // raises DescriptionInstalled. Both branches call
                            // FileSystemRepository.ImportDevice in the same way.
                            if (System.IO.Directory.Exists(Path.GetDirectoryName(FileSystemRepository.GetPath(src, devDescTemp.DeviceIdentification))))
                            {
                                devdesc = FileSystemRepository.ImportDevice(stream, src, devDescTemp, testdir, bReImport, converterFactoryGuid);
                                if (devdesc != null)
                                {
                                    // A null result raises no event, and nothing is added
                                    // to the in-memory cache.
                                    _deviceCache.AddDevice(devdesc, src);
                                    // Events fire after the cache update, so handlers already find
                                    // the new description through GetDevice.
                                    this.OnDescriptionUpdated(src, devDescTemp.DeviceIdentification);
                                }
                            }
                            else
                            {
                                devdesc = FileSystemRepository.ImportDevice(stream, src, devDescTemp, testdir, bReImport, converterFactoryGuid);
                                if (devdesc != null)
                                {
                                    _deviceCache.AddDevice(devdesc, src);
                                    this.OnDescriptionInstalled(src, devDescTemp.DeviceIdentification);
                                }

                            }
                            break;
                        }
                    default:
                        throw new Exception(string.Format("Unknown repository type '{0}'", location.Scheme));
                }
            }
            finally
            {
                if(!string.IsNullOrEmpty(strCurrentDirStart))
                {
                    System.IO.Directory.SetCurrentDirectory(strCurrentDirStart);
                }
            }
            // Reached only when the import did not throw. Unlike the file overload, a failing
            // stream import never saves.
            if (bSaveDeviceCache)
            {
                // save the device cache for each import (this reflects the getDevice behaviour implemented by
                // the FDT devices import );
                SaveDeviceCache();
            }

            // When FileSystemRepository.ImportDevice returns null, devdesc stays null and the
            // caller gets null.
            return devdesc != null ? devdesc.DeviceIdentification : null;
        }

        /// <summary>
        /// Default removal saves the cache; each call starts with an empty list of visited
        /// identifications.
        /// </summary>
        public void RemoveDevice(IDeviceIdentification device, IRepositorySource src)
        {
            LList<IDeviceIdentification> lliRemoved = new LList<IDeviceIdentification>();
            RemoveDevices(device, src, lliRemoved, true);
        }

        public void RemoveDevice(IDeviceIdentification device, IRepositorySource src, bool bSaveDeviceCache)
        {
            LList<IDeviceIdentification> lliRemoved = new LList<IDeviceIdentification>();
            RemoveDevices(device, src, lliRemoved, bSaveDeviceCache);
        }

        /// <summary>
        /// Removes a device and, depth-first, every device in its DependentDeviceList before it.
        /// liRemoved marks identifications already handled, so cycles and shared dependents are
        /// removed once. With bSaveDeviceCache true, every recursion level saves: a device with two
        /// dependents writes the cache three times.
        /// </summary>
        internal void RemoveDevices(IDeviceIdentification device, IRepositorySource src, LList<IDeviceIdentification> liRemoved, bool bSaveDeviceCache)
        {
            // initialize installation state array
            if (!IsInitialized)
            {
                Initialize();
            }
            if (src == null)
            {
                src = _defaultRepository;
            }
            // Modules live inside their device's description and cannot be removed on their own.
            if (device is IModuleIdentification)
            {
                throw new ArgumentException("Cannot remove a submodule of a device");
            }
            if (!liRemoved.Contains(device))
            {
                liRemoved.Add(device);
            }
            // If the description is not in the cache, no dependents are followed, but the
            // file-system removal below still runs.
            DeviceDescription devDesc = GetDevice(device)as DeviceDescription;
            if ((devDesc != null) && (devDesc.DependentDeviceList.Count > 0))
            {
                foreach (IDeviceIdentification devDependent in devDesc.DependentDeviceList)
                {
                    if (!liRemoved.Contains(devDependent))
                    {
                        // The recursion passes the same source, so dependents are removed from
                        // this source whichever source the cache holds them in.
                        RemoveDevices(devDependent, src, liRemoved, bSaveDeviceCache);
                    }
                }
            }
            // As in ImportDevice, only file URIs are handled. Other schemes throw before the event
            // and the cache update, and dependents removed earlier in the recursion stay removed.
            Uri location = new Uri(src.LocationUrl);
            switch (location.Scheme)
            {
                case "file":
                    FileSystemRepository.RemoveDevice(src, device);
                    break;
                default:
                    throw new Exception(string.Format("Unknown repository type '{0}'", location.Scheme));
            }
            // The event is raised before the cache entry goes, so handlers can still look the
            // device up.
            this.OnDescriptionUninstalled(src, device);
            _deviceCache.RemoveDevice(device, src);
            if (bSaveDeviceCache)
            {
                // save the device cache for each import (this reflects the getDevice behaviour implemented by
                // the FDT devices import );
                SaveDeviceCache();
            }
        }

        public void AddReference(IDeviceIdentification device, Guid guidObject)
        {
            // initialize installation state array
            if (!IsInitialized)
            {
                Initialize();
            }
        }

        public void RemoveReference(IDeviceIdentification device, Guid guidObject)
        {
            // initialize installation state array
            if (!IsInitialized)
            {
                Initialize();
            }
        }

        public IDeviceCollection GetAllDevices()
        {
            // initialize installation state array
            if (!IsInitialized)
            {
                Initialize();
            }
            // The collection comes straight from the device cache, which holds the devices of
            // every source.
            return _deviceCache.GetDevices();
        }

        public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId)
        {
            // Starts from all devices and appends the module descriptions of the context device. A
            // failure during that lookup is swallowed and the list without modules is returned.
            // The cast to DeviceCollection sits outside the try and throws if the cache returns
            // another collection type.
            DeviceCollection liDevices = (DeviceCollection)this.GetAllDevices();
            try
            {
                if (contextDeviceId != null)
                {
                    DeviceDescriptionBase ctxDesc = GetDevice(contextDeviceId) as DeviceDescriptionBase;
                    if (ctxDesc != null)
                    {
                        liDevices.AddRange(ctxDesc.DevicesInSameContext);
                    }
                }
            }
            catch
            { }
            return liDevices;
        }

        public IDeviceCollection GetAllDevices(IRepositorySource source)
        {
            // Unlike the context overload, a null source is rejected here.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            // initialize installation state array
            if (!IsInitialized)
            {
                Initialize();
            }
            return _deviceCache.GetDevices(source);
        }

        public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId, IRepositorySource source)
        {
            // Same as the overload above but limited to one source. The context device's modules
            // are appended whichever source holds that device, because GetDevice searches the
            // whole cache.
            DeviceCollection liDevices = (DeviceCollection)this.GetAllDevices(source);
            try
            {
                if (contextDeviceId != null)
                {
                    DeviceDescriptionBase ctxDesc = GetDevice(contextDeviceId) as DeviceDescriptionBase;
                    if (ctxDesc != null)
                    {
                        liDevices.AddRange(ctxDesc.DevicesInSameContext);
                    }
                }
            }
            catch
            { }
            return liDevices;
        }

        public IDeviceCollection GetDevicesConnectableTo(string stConnectorType)
        {
            if (!IsInitialized)
            {
                Initialize();
            }
            return new DeviceCollection();
        }

        /// <summary>
        /// Gets the requested device description. It might be part of a hierarchy of module descriptions.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public IDeviceDescription GetDevice(IDeviceIdentification device, out IRepositorySource source)
        {
            // A null identification returns null and a null source without initializing.
            if (device == null)
            {
                source = null;
                return null;
            }
            // initialize installation state array
            if (!IsInitialized)
            {
                Initialize();
            }
            if (device is IModuleIdentification)
            {
                // For a module, the owning device is looked up by the type, id and version of the
                // module identification. For example, module "M1" on device type 2, id "X",
                // version "1.0" looks up device (2, "X", "1.0") and then asks its
                // DevicesInSameContext for the module. A missing owner returns null, with source
                // left as the cache lookup set it.
                DeviceIdentification baseDevId = new DeviceIdentification(device.Type, device.Id, device.Version);
                // The cast to DeviceDescription throws if the cache holds another description type
                // under that identification.
                DeviceDescription baseDev = (DeviceDescription)_deviceCache.GetDevice(baseDevId, out source);
                if (baseDev == null)
                {
                    return null;
                }
                // Modules are resolved only among the owning device's context descriptions, not
                // through the cache.
                return baseDev.DevicesInSameContext.GetDevice(device);
            }
            else
            {
                return _deviceCache.GetDevice(device, out source);
            }
        }

        public IDeviceDescription GetDevice(IDeviceIdentification device)
        {
            if (device == null)
            {
                return null;
            }
            IRepositorySource source;
            return this.GetDevice(device, out source);
        }

        public XmlReader GetXmlDeviceDescription(IDeviceIdentification device)
        {
            if (device == null)
            {
                return null;
            }
            // initialize installation state array
            if (!IsInitialized)
            {
                Initialize();
            }

            // Sources are tried in list order, and the first file source that yields a reader
            // wins; sources with other schemes are passed over.
            foreach (IRepositorySource src in _sources)
            {
                Uri uri = new Uri(src.LocationUrl);
                if (uri.IsFile)
                {
                    XmlReader xmlReader;
                    if ((xmlReader = FileSystemRepository.GetXmlDeviceDescription(src, device)) != null)
                    {
                        return xmlReader;
                    }
                }
            }
            return null;
        }

        public XmlNode GetXmlDeviceNode(IDeviceIdentification device)
        {
            if (device == null)
            {
                return null;
            }
            // initialize installation state array
            if (!IsInitialized)
            {
                Initialize();
            }

            // The cast throws if GetDevice returns a description that is not a
            // DeviceDescriptionBase.
            DeviceDescriptionBase deviceDescription = (DeviceDescriptionBase)this.GetDevice(device);
            if (deviceDescription == null)
            {
                return null;
            }
            return deviceDescription.DeviceNode;
        }

        public XmlNode GetXmlGlobalNode(IDeviceIdentification device, string stNodeName)
        {
            if (device == null)
            {
                return null;
            }
            // initialize installation state array
            if (!IsInitialized)
            {
                Initialize();
            }

            DeviceDescriptionBase deviceDescription = (DeviceDescriptionBase)this.GetDevice(device);
            if (deviceDescription == null)
            {
                return null;
            }
            if (deviceDescription.DeviceNode == null)
            {
                return null;
            }
            if (deviceDescription.DeviceNode.OwnerDocument == null)
            {
                return null;
            }
            // Searches the entire owner document of the device node, not just the device node, and
            // returns the first element with that tag name in document order.
            XmlNodeList nodes = deviceDescription.DeviceNode.OwnerDocument.GetElementsByTagName(stNodeName);
            if (nodes.Count > 0)
            {
                return (XmlNode)nodes[0];
            }
            else
            {
                return null;
            }
        }

        public IDeviceCategory GetDeviceCategory(Guid typeGuid)
        {
            // These two lookups do not initialize. Before Initialize, the dictionaries are the
            // empty ones from the field initializers, so every call returns null.
            IDeviceCategory category = null;
            _deviceCategoriesByGuid.TryGetValue(typeGuid, out category);
            return category;
        }

        public IDeviceCategory GetDeviceCategory(int nDeviceCategory)
        {
            IDeviceCategory category = null;
            _deviceCategoriesById.TryGetValue(nDeviceCategory, out category);
            return category;
        }

        public IVendorDescription LoadVendorDescription(string stFile)
        {
            FileStream stream = null;
            try
            {
                // open device-description file
                stream = File.OpenRead(stFile);
                return LoadVendorDescription(stream, Path.GetDirectoryName(stFile));
            }
            finally
            {
                // close file
                if (stream != null)
                {
                    stream.Close();
                }
            }

        }

        /// <summary>
        /// Loads a device vendor description from the specified stream.
        /// </summary>
        /// <param name="stream">The stream to the input file.</param>
        /// <param name="stSourcePath">The base directory for file references from this vendor description.</param>
        /// <returns></returns>
        public IVendorDescription LoadVendorDescription(Stream stream, string stSourcePath)
        {
            // initialize installation state array
            if (!IsInitialized)
            {
                Initialize();
            }
            if (stSourcePath == null)
            {
                stSourcePath = string.Empty;
            }
            // The vendor description is only parsed; nothing is stored or cached.
            return VendorDescriptionFile.LoadVendorDescription(stream);
        }

        public IVendorDescription ImportVendorDescription(string stFile, IRepositorySource src)
        {
            FileStream stream = null;
            try
            {
                // open device-description file
                stream = File.OpenRead(stFile);
                return ImportVendorDescription(stream, src, Path.GetDirectoryName(stFile));
            }
            finally
            {
                // close file
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Imports a new vendor description file into the system repository. Any devices defined by this vendor description file
        /// will also be imported.
        /// </summary>
        /// <param name="stream">The sdd.xml file.</param>
        public IVendorDescription ImportVendorDescription(Stream stream, IRepositorySource src, string stSourcePath)
        {
            // initialize installation state array
            if (!IsInitialized)
            {
                Initialize();
            }
            if (src == null)
            {
                src = _defaultRepository;
            }
            if (stSourcePath == null)
            {
                stSourcePath = string.Empty;
            }
            // The stream is parsed once for the vendor data and then rewound, so
            // FileSystemRepository reads it again from the same start; the parsed object is what
            // the method returns.
            long lStartPos = stream.Position;
            VendorDescription vendordesc = VendorDescriptionFile.LoadVendorDescription(stream);
            stream.Seek(lStartPos, SeekOrigin.Begin);
            Uri location = new Uri(src.LocationUrl);
            switch (location.Scheme)
            {
                case "file":
                    {
                        FileSystemRepository.ImportVendorDescription(stream, src, vendordesc, stSourcePath);
                        break;
                    }
                default:
                    throw new Exception(string.Format("Unknown repository type '{0}'", location.Scheme));
            }
            return vendordesc;
        }

        public void RemoveVendorDescription(int nVendorId, IRepositorySource src)
        {
            // initialize installation state array
            if (!IsInitialized)
            {
                Initialize();
            }
            if (src == null)
            {
                src = _defaultRepository;
            }
            Uri location = new Uri(src.LocationUrl);
            switch (location.Scheme)
            {
                case "file":
                    {
                        FileSystemRepository.RemoveVendorDescription(src, nVendorId);
                        break;
                    }
                default:
                    throw new Exception(string.Format("Unknown repository type '{0}'", location.Scheme));
            }
        }

        public IVendorDescription GetVendorDescription(int nVendorId)
        {
            IRepositorySource src;
            return GetVendorDescription(nVendorId, out src);
        }

        /// <summary>
        /// The first call only creates the vendor cache and goes straight to the sources; later
        /// calls ask the cache first. On a miss, the file sources are scanned in order and the
        /// first hit is cached together with its source. A vendor found nowhere returns null with a
        /// null source and is not cached, so every such call rescans all sources.
        /// </summary>
        public IVendorDescription GetVendorDescription(int nVendorId, out IRepositorySource src)
        {             
            // initialize installation state array
            if (!IsInitialized)
            {
                Initialize();
            }
            if (_vendorCache == null)
            {
                _vendorCache = new VendorCache();
            }
            else
            {
                IVendorDescription vendordescCached = _vendorCache.GetVendor(nVendorId, out src);
                if (vendordescCached != null)
                {
                    return vendordescCached;
                }
            }

            foreach (IRepositorySource sourceCurr in _sources)
            {
                Uri location = new Uri(sourceCurr.LocationUrl);
                if (location.IsFile)
                {
                    IVendorDescription vendordesc = FileSystemRepository.GetVendorDescription(sourceCurr, nVendorId);
                    if (vendordesc != null)
                    {
                        _vendorCache.AddVendor(vendordesc,sourceCurr);
                        src = sourceCurr;
                        return vendordesc;
                    }
                }
            }
            src = null;
            return null;
        }

        public IVendorDescription[] GetAllVendorDescriptions()
        {
            // initialize installation state array
            if (!IsInitialized)
            {
                Initialize();
            }
            // Results from all file sources are merged in source-list order. Contains keeps the
            // first occurrence when two sources deliver equal descriptions.
            LList<IVendorDescription> liVendorDescriptions = new LList<IVendorDescription>();
            foreach (IRepositorySource sourceCurr in _sources)
            {
                LList<IVendorDescription> liVendorDesc = null;
                Uri location = new Uri(sourceCurr.LocationUrl);
                if (location.IsFile)
                {
                    liVendorDesc = FileSystemRepository.GetAllVendorDescriptions(sourceCurr);
                }
                if (liVendorDesc != null)
                {
                    foreach (IVendorDescription vendordesc in liVendorDesc)
                    {
                        if (!liVendorDescriptions.Contains(vendordesc))
                        {
                            liVendorDescriptions.Add(vendordesc);
                        }
                    }
                }
            }
            IVendorDescription[] vendordesc_array = new IVendorDescription[liVendorDescriptions.Count];
            liVendorDescriptions.CopyTo(vendordesc_array);
            return vendordesc_array;
        }

        public IVendorDescription[] GetAllVendorDescriptions(IRepositorySource src)
        {
            if (src == null)
            {
                throw new ArgumentNullException("src");
            }
            // initialize installation state array
            if (!IsInitialized)
            {
                Initialize();
            }
            Uri location = new Uri(src.LocationUrl);
            LList<IVendorDescription> liVendorDescriptions = new LList<IVendorDescription>(); 
            // A non-file source yields an empty array, and so does a null list from
            // FileSystemRepository.
            if (location.IsFile)
            {
                liVendorDescriptions = FileSystemRepository.GetAllVendorDescriptions(src);
            }
            if (liVendorDescriptions != null)
            {
                IVendorDescription[] vendordesc_array = new IVendorDescription[liVendorDescriptions.Count];
                liVendorDescriptions.CopyTo(vendordesc_array);
                return vendordesc_array;
            }
            else
            {
                return new IVendorDescription[0];
            }
        }

        public IDeviceFamily GetDeviceFamily(string stFamily)
        {
            if (stFamily == null)
            {
                throw new ArgumentNullException("stFamily");
            }
            // Expects "VendorID:FamilyID" as two integers. "5:12" gives vendor 5 and family 12,
            // and extra parts, as in "5:12:7", are ignored. A missing colon or a part that is not
            // a number ends in the catch and becomes an ArgumentException.
            int nVendorId = -1;
            int nFamilyId = -1;
            try
            {
                String[] pieces = stFamily.Split(':');
                nVendorId = Int32.Parse(pieces[0]);
                nFamilyId = Int32.Parse(pieces[1]);
            }
            catch
            {
                throw new ArgumentException("stFamily must be in the format VendorID:FamilyID.");
            }
            // An unknown vendor returns null rather than throwing; the family lookup itself is
            // left to the vendor description.
            IVendorDescription vendordesc = GetVendorDescription(nVendorId);
            if (vendordesc == null)
            {
                return null;
            }
            return vendordesc.GetFamily(nFamilyId);
        }

        protected static string GetSystemPath()
        {
            // Looks for Settings\RepositoryLocations.ini under the root folder. It takes the
            // section named after the current profile, or else "Default", and returns that
            // section's Devices entry. A missing file, section or entry, or any exception while
            // reading, yields an empty string.
            try
            {
                //lade in den Settings-Dir nach der RepositoryLocations.ini-Datei
                string strSettingsDirPath = System.IO.Path.Combine(ComponentManager.Singleton.RootFolder, "Settings");

                //aktuelles ProfilName laden (mit Hilfe der RepositoryLocations.ini-Datei) und wenn ungleich der "Default" 
                // wird dieser für das aktuelles ProfilName gesucht, gefunden und die 'Devices' genommen
                string strRepLocInitPath = System.IO.Path.Combine(strSettingsDirPath, "RepositoryLocations.ini");
                if (System.IO.File.Exists(strRepLocInitPath))
                {
                    IniFiles.IniFile ini = new IniFiles.IniFile();
                    ini.Load(strRepLocInitPath);
                    string strProfileName = APEnvironment.ProfileName;
                    IniFiles.IniSection sec = ini.ReadSection(strProfileName);
                    if (sec == null)
                    {
                        sec = ini.ReadSection("Default");
                    }
                    if (sec != null)
                    {
                        IniFiles.IniSectionEntry entry = sec.GetSectionEntry("Devices");
                        if (entry != null)
                            return entry.GetValue();
                    }
                }
            }
            catch
            { }
            return string.Empty;
        }

        /// <summary>
        /// Besides returning the flag, this getter checks on every call each RepositorySource that
        /// has a location, so each public member touches the disk once per source. The flag is
        /// cleared when a source's devicecache.xml has a write time other than the LastCacheWrite
        /// recorded by SaveDeviceCache. It is also cleared when the file is absent but the source
        /// directory has subdirectories. The caller's Initialize then rebuilds everything, and
        /// exceptions from the file checks are ignored.
        /// </summary>
        protected bool IsInitialized
        {
            get
            {
                //Wenn DeviceCache ständig geöffnet ist, kann die File nicht mehr geupdatet werden. Daher Schließen sobald nicht benötigt.
                if (_bIsInitialized == true)//Nur falls Cache im Speicher sind, ist ein Cache-Update notwendig.
                {                   
                    //Update des Caches, falls nicht im gleichen Programm, sondern durch andere Instanz aktualisiert wird.
                    foreach (IRepositorySource source in _sources)
                    {
                        if (!string.IsNullOrEmpty(source.LocationUrl) && (source is RepositorySource))
                        {
                            string stFilePath = GetDeviceCachePath(source);
                            try
                            {
                                if (File.Exists(stFilePath))
                                {
                                    if ((source as RepositorySource).LastCacheWrite != File.GetLastWriteTime(stFilePath))
                                    {
                                        _bIsInitialized = false;
                                    }
                                }
                                else
                                {
                                    if (Directory.GetDirectories(source.LocationUrl).Length > 0)
                                    {
                                        _bIsInitialized = false;
                                    }
                                }
                            }
                            catch
                            { }
                        }
                    }
                }
                return _bIsInitialized;
            }
        }

        #region Protected Methods

        /// <summary>
        /// Builds a new RepositorySource on every access. The location comes from GetSystemPath and
        /// falls back to the root folder's Devices directory when that is empty; an OEM value
        /// replaces both. Passing it through Uri turns a local path into a file URI, which the
        /// scheme checks elsewhere expect.
        /// </summary>
        internal static IRepositorySource DefaultRepository
        {
            get
            {
                //Falls noch nicht vorhanden, auf '<Installations-Verzeichnis>\devices' zurückgehen

                string strDefRepLocation = GetSystemPath();
                if (strDefRepLocation == String.Empty)
                { 
                    strDefRepLocation = Path.Combine(ComponentManager.Singleton.RootFolder, "Devices");
                }
                //override via OEM:
                if (APEnvironment.Engine.OEMCustomization.HasValue("DeviceRepository", "SystemRepositoryLocation"))
                {
                    strDefRepLocation = APEnvironment.Engine.OEMCustomization.GetStringValue("DeviceRepository", "SystemRepositoryLocation");
                }

                Uri repLocationUri = new Uri(strDefRepLocation);
                // Initialize stores this instance as the default and only source when no sources
                // are configured.
                RepositorySource defaultRepository = new RepositorySource("System Repository", repLocationUri.ToString(), true); // Interne SourceCollection

                return defaultRepository;
            }
        }

        #endregion

        /// <summary>
        /// Initializes the repository.
        /// </summary>
        protected void Initialize()
        {
            // _bInitInProgress stops re-entry. A call that reaches Initialize while it is running
            // returns at once and works with the state built so far.
            if (_bIsInitialized || _bInitInProgress)
            {
                return;
            }
            try
            {
                _bInitInProgress = true;

                // initialize source list
                _sources = new RepositorySourceList();
                // Configured sources replace the default one. A source flagged Internal becomes
                // the default; if several are flagged, the last one wins. If none is flagged,
                // _defaultRepository keeps its previous value, which is null on the first run. The
                // foreach casts each entry to RepositorySource.
                LList<IRepositorySource> customSources = OptionsHelper.Repositories;
                if (customSources.Count > 0)
                {
                    foreach (RepositorySource src in customSources)
                    {
                        if (src.Internal)
                        {
                            _defaultRepository = src;
                        }
                        _sources.Add(src);
                    }
                }
                else
                {
                    _defaultRepository = (RepositorySource)DefaultRepository;
                    _sources.Add(_defaultRepository);
                }

                // Categories are keyed by their type guid. ToDictionary throws on a duplicate
                // guid, and since there is only a finally, Initialize fails and _bIsInitialized
                // stays false.
                _deviceCategoriesByGuid = APEnvironment.CreateDeviceCategories().ToDictionary(c => TypeGuidAttribute.FromObject(c).Guid);

                // The id map leaves out categories with a negative Category and also throws on
                // duplicate ids.
                _deviceCategoriesById = _deviceCategoriesByGuid.Select(kvp => kvp.Value).Where(category => category.Category >= 0).ToDictionary(category => category.Category);

                // initialize device cache
                InitializeDeviceCache();
                // set initialized flag
                _bIsInitialized = true;
                // The flag is set before ReImportDevicesCheck, so anything that check reaches sees
                // the repository as initialized.
                ReImportDevicesCheck();
            }
            finally
            {
                // The guard is cleared even when initialization threw, so the next call can try
                // again.
                _bInitInProgress = false;
            }
        }

        /// <summary>
        /// Initializes the DeviceCache
        /// </summary>
        internal void InitializeDeviceCache()
        {
            // The saved cache files are tried first. Only when LoadDeviceCache reports false is
            // the cache rebuilt, under a progress display that cannot be aborted.
            _deviceCache = new DeviceCache();

            if (LoadDeviceCache())
            { 
                return; }// if loading the cache was successfull, we're done.
            
            IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
            progress.Abortable = false;
            progress.NextTask(Strings.RebuildDeviceCache, -1, string.Empty);
            try
            {
                // LoadDeviceCache may already have added the devices of some sources, so the cache
                // is replaced before the rebuild, and those devices are not kept alongside the
                // rebuilt ones.
                _deviceCache = new DeviceCache();
                foreach (IRepositorySource source in _sources)
                {
                    if (!string.IsNullOrEmpty(source.LocationUrl))
                    {
                        try
                        {
                            DeviceCollection liDescriptions = null;
                            Uri location = new Uri(source.LocationUrl);
                            if (location.IsFile)
                            {
                                // A source's own cache file is still preferred. Only an empty or
                                // null result triggers a full scan of its directory with progress
                                // reporting. A failure in one source is swallowed and the next
                                // source is tried.
                                liDescriptions = FileSystemRepository.GetAllDevicesFromCache(source);
                                if (liDescriptions == null || liDescriptions.Count == 0)
                                {
                                    liDescriptions = FileSystemRepository.GetAllDevices(source, progress);
                                }
                            }
                            if (liDescriptions != null)
                            {
                                foreach (IDeviceDescription devdesc in liDescriptions)
                                {
                                    // Each description is added together with its source, which
                                    // SaveDeviceCache uses to split devices per file.
                                    _deviceCache.AddDevice(devdesc, source);
                                }
                            }
                        }
                        catch { }
                    }
                }
                progress.NextTask(Strings.RebuildSaveCache, -1, string.Empty);
                // Writing the rebuilt cache also runs ReImportDevicesCheck inside SaveDeviceCache,
                // before Initialize runs it again.
                SaveDeviceCache(); // gesamtes Cache nach xml speichern
            }
            finally
            {
                // The progress is finished in finally, also when saving throws.
                progress.Finish();
            }
        }

        /// <summary>
        /// used by SaveDeviceCache() to serialize logical device data
        /// </summary>
        private DeviceCacheDescriptionDevicesDeviceLogicalDevice[] SaveLogicalDevices(LogicalDeviceList logDevices)
        {
            // The array is sized up front. For each logical device, its matching devices are
            // written either as the bare module id string, for module identifications, or as a
            // type, id and version record. An exception stops the filling and leaves the remaining
            // slots null.
            DeviceCacheDescriptionDevicesDeviceLogicalDevice[] logDevArray = new DeviceCacheDescriptionDevicesDeviceLogicalDevice[logDevices.Count];
            try
            {
                int ii = 0;
                foreach (LogicalDevice logDev in logDevices)
                {
                    logDevArray[ii] = new DeviceCacheDescriptionDevicesDeviceLogicalDevice();
                    logDevArray[ii].MatchingLogicalDevice = new DeviceCacheDescriptionDevicesDeviceLogicalDeviceMatchingLogicalDevice[logDev.MatchingDevices.Count];
                    int jj = 0;
                    foreach (IDeviceIdentification match in logDev.MatchingDevices)
                    {
                        logDevArray[ii].MatchingLogicalDevice[jj] = new DeviceCacheDescriptionDevicesDeviceLogicalDeviceMatchingLogicalDevice();
                        if (match is IModuleIdentification)
                        {
                            logDevArray[ii].MatchingLogicalDevice[jj].Item = ((IModuleIdentification)match).ModuleId;
                        }
                        else
                        {
                            DeviceRefTypeDeviceIdentification idCurr = new DeviceRefTypeDeviceIdentification();
                            idCurr.deviceId = match.Id;
                            idCurr.deviceType = match.Type;
                            idCurr.version = match.Version;
                            logDevArray[ii].MatchingLogicalDevice[jj].Item = idCurr;
                        }
                        jj++;
                    }
                    ii++;
                }
            }
            catch
        	{
        	}
            return logDevArray;
        }

        /// <summary>
        /// used by SaveDeviceCache() to serialize device connector data
        /// </summary>
        private DeviceCacheDescriptionDevicesDeviceConnector[] SaveConnectors(IConnectorCollection connectors)
        {
            // Copies each connector field by field. Additional interfaces are written only for
            // Connector instances that have some. The interface name key is numbered by position,
            // so the third connector gets "local:typeConnector2", and the visible name is set only
            // when it is not empty. The IConnector2 cast throws for a connector that lacks that
            // interface.
            DeviceCacheDescriptionDevicesDeviceConnector[] to = new DeviceCacheDescriptionDevicesDeviceConnector[((ICollection)connectors).Count];
            for (int i = 0; i < ((ICollection)connectors).Count; i++)
            {
                to[i] = new DeviceCacheDescriptionDevicesDeviceConnector();
                to[i].connectorId = connectors[i].ConnectorId;
                to[i].moduleType = connectors[i].ModuleType;
                to[i].role = connectors[i].ConnectorRole;
                to[i].@interface = connectors[i].Interface;
                to[i].hostpath = connectors[i].HostPath;
                to[i].@explicit = connectors[i].IsExplicit;
                Connector c = connectors[i] as Connector;
                if ((c != null) && (c.AdditionalInterfaces.Count > 0))
                {
                    to[i].AdditionalInterface = new ConnectorTypeAdditionalInterface[c.AdditionalInterfaces.Count];
                    int j = 0;
                    foreach (string additionalInterface in c.AdditionalInterfaces)
                    {
                        to[i].AdditionalInterface[j] = new ConnectorTypeAdditionalInterface();
                        to[i].AdditionalInterface[j].@interface = additionalInterface;
                        j++;
                    }
                }
                to[i].InterfaceName = new StringRefType();
                to[i].InterfaceName.name = "local:typeConnector" + i.ToString();
                if (connectors[i].VisibleInterfaceName != string.Empty)
                {
                    to[i].InterfaceName.Value = connectors[i].VisibleInterfaceName;
                }
                to[i].DriverInfo = new DriverInfoType();
                to[i].DriverInfo.needsBusCycle = ((IConnector2)connectors[i]).NeedsBusCycle;
            }



            return to;
        }

        /// <summary>
        /// Gets the path and filename for a specific source.
        /// </summary>
        internal static string GetDeviceCachePath(IRepositorySource location)
        {
            Uri locationUri = new Uri(location.LocationUrl);
            if (locationUri.IsFile)
            {
                return Path.Combine(locationUri.LocalPath, "devicecache.xml");
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Deletes the cache file of every source, ignoring individual failures, then reloads the
        /// target settings.
        /// </summary>
        private void DeleteDeviceCache()
        {
            foreach (IRepositorySource source in _sources)
	        {
                try
                {
                    File.Delete(GetDeviceCachePath(source));
                }
                catch
                { }
	        }
            APEnvironment.TargetSettingsMgr.Reload();
        }

        /// <summary>
        /// store the cache into the XML file
        /// </summary>
        public void SaveDeviceCache()
        {
            // For each source with a location, FileMode.Create creates or truncates the cache
            // file, and the devices held for that source are serialized into it. A source with no
            // devices ends with an empty file, because serialization is skipped. Errors in one
            // source are swallowed, so the other sources are still written.
            foreach (IRepositorySource source in _sources)
            {
                if (!string.IsNullOrEmpty(source.LocationUrl))
                {
                    try
                    {
                        Stream stream = null;
                        try
                        {
                            // The path comes from GetDeviceCachePath. For a non-file source it is
                            // empty, and File.Open throws into the catch below.
                            stream = File.Open(GetDeviceCachePath(source), FileMode.Create);
                            if (stream != null)
                            {
                                XmlSerializer serializer = new XmlSerializer(typeof(DeviceCacheDescription));
                                Encoding encoding = Encoding.UTF8;
                                XmlTextWriter xmlwriter = new XmlTextWriter(stream, encoding);
                                xmlwriter.Formatting = System.Xml.Formatting.Indented;
                                DeviceCacheDescription devicecache = new DeviceCacheDescription();
                                // Only the devices registered for this source are written, so each
                                // source's file holds just its own devices.
                                IDeviceCollection devices = _deviceCache.GetDevices(source);
                                devicecache.Devices = new DeviceCacheDescriptionDevices[devices.Count];
                                int i = 0;
                                foreach (IDeviceDescription desc in devices)
                                {
                                    LList<StringRef> stringrefs = new LList<StringRef>();
                                    FileTypeNameSpace files = new FileTypeNameSpace();
                                    DeviceCacheDescriptionDevices devs = new DeviceCacheDescriptionDevices();
                                    // The entry is stored before the type test, so a description
                                    // that is not a DeviceDescription is written as an empty entry
                                    // that keeps its slot.
                                    devicecache.Devices[i] = devs;
                                    if (desc is DeviceDescription)
                                    {
                                        DeviceDescription dd = (DeviceDescription)desc;
                                        DeviceCollection devicesExchange = dd.DevicesInSameContext;
                                        devs.ImportPluginVersion = new DeviceCacheDescriptionDevicesImportPluginVersion();
                                        devs.ImportPluginVersion.Value = dd.ImportPluginVersion.ToString();
                                        // The invalid flag is saved next to the plugin version;
                                        // ReImportDeviceRepository sets it when a reimport yields
                                        // no matching description.
                                        devs.ImportPluginVersion.DevDescInvalid = dd.DevDescInvalid;
                                        if (dd.ExternalConverterPluginVersionSpecified == true)
                                        {
                                            devs.ExternalConverterPluginVersion = new DeviceCacheDescriptionDevicesExternalConverterPluginVersion();
                                            if (dd.ExternalConverterInvalid == true)
                                            {
                                                // An invalid external converter is saved with an
                                                // empty version string instead of its version.
                                                devs.ExternalConverterPluginVersion.Value = string.Empty;
                                            }
                                            else
                                            {
                                                devs.ExternalConverterPluginVersion.Value = dd.ExternalConverterPluginVersion.ToString();
                                            }
                                            devs.ExternalConverterPluginVersion.DevDescInvalid = dd.ExternalConverterInvalid;
                                        }
                                        if (devicesExchange.Count > 0)
                                        {
                                            devs.Modules = new DeviceCacheDescriptionDevicesModule[devicesExchange.Count];
                                            int j = 0;
                                            // Every item in DevicesInSameContext is cast to
                                            // ModuleDescription, and its identification to
                                            // ModuleIdentification. Another type throws into the
                                            // catch, and this source's file is left truncated.
                                            foreach (ModuleDescription module in devicesExchange)
                                            {
                                                DeviceCacheDescriptionDevicesModule mod = new DeviceCacheDescriptionDevicesModule();
                                                mod.hideInCatalogue = module.HideInCatalogue;
                                                devs.Modules[j] = mod;
                                                DeviceCacheDescriptionDevicesDeviceDeviceInfo deviceinfo = new DeviceCacheDescriptionDevicesDeviceDeviceInfo();
                                                mod.DeviceInfo = deviceinfo;
                                                DeviceInfo deviceInfo = (DeviceInfo)module.DeviceInfo;
                                                if (deviceInfo != null)
                                                {
                                                    deviceInfo.ExportForDeviceCache(deviceinfo, files, stringrefs);
                                                }
                                                if (module.DeviceIdentification != null)
                                                {
                                                    mod.ModuleId = ((ModuleIdentification)(module.DeviceIdentification)).ModuleId;
                                                }
                                                // Module connectors use the same numbering as device
                                                // connectors, starting again at 0 for each module.
                                                mod.Connector = SaveConnectors(module.Connectors);
                                                j++;
                                            }
                                        }
                                        devs.Device = new DeviceCacheDescriptionDevicesDevice();
                                        devs.Device.hideInCatalogue = desc.HideInCatalogue;
                                        // Child objects come first, then attributes, in one array.
                                        // Two child objects and three attributes give five slots:
                                        // indices 0 and 1 for the children and 2 to 4 for the
                                        // attributes.
                                        if (dd.FuncAttributes.Count > 0 || dd.FuncChildObjects.Count > 0)
                                        {
                                            int iSize = dd.FuncAttributes.Count + dd.FuncChildObjects.Count;
                                            devs.Device.Functional = new object[iSize];
                                            int nFuncIndex = 0;
                                            foreach (KeyValuePair<Guid, string> kvpChildObj in dd.FuncChildObjects)
                                            {
                                                ChildObjectType childType = new ChildObjectType();
                                                childType.ObjectGuid = kvpChildObj.Key.ToString();
                                                childType.ObjectName = kvpChildObj.Value.ToString();
                                                devs.Device.Functional[nFuncIndex++] = childType;
                                            }
                                            foreach (KeyValuePair<string, string> kvpAttr in dd.FuncAttributes)
                                            {
                                                DeviceCacheDescriptionDevicesDeviceAttribute attrType = new DeviceCacheDescriptionDevicesDeviceAttribute();
                                                attrType.name = kvpAttr.Key.ToString();
                                                attrType.Value = kvpAttr.Value.ToString();
                                                devs.Device.Functional[nFuncIndex++] = attrType;
                                            }
                                        }
                                        if (dd.CompatibleVersions.Count > 0)
                                        {
                                            devs.Device.CompatibleVersions = new String[dd.CompatibleVersions.Count];
                                            dd.CompatibleVersions.CopyTo(devs.Device.CompatibleVersions);
                                        }
                                        if (dd.DependentDeviceList.Count > 0)
                                        {
                                            devs.Device.DependentDevice = new DeviceCacheDescriptionDevicesDeviceDependentDevice();
                                            devs.Device.DependentDevice.AutoInsertDependentDevices = dd.AutoInsertDependentDevices;
                                            // Dependents are written with their type, id and
                                            // version and the auto-insert flag; RemoveDevices
                                            // follows this list when it removes the device.
                                            devs.Device.DependentDevice.DeviceIdentification = new DeviceCacheDescriptionDevicesDeviceDependentDeviceDeviceIdentification[dd.DependentDeviceList.Count];
                                            for (int j = 0; j < dd.DependentDeviceList.Count; j++)
                                            {
                                                devs.Device.DependentDevice.DeviceIdentification[j] = new DeviceCacheDescriptionDevicesDeviceDependentDeviceDeviceIdentification();
                                                devs.Device.DependentDevice.DeviceIdentification[j].Type = dd.DependentDeviceList[j].Type;
                                                devs.Device.DependentDevice.DeviceIdentification[j].Id = dd.DependentDeviceList[j].Id;
                                                devs.Device.DependentDevice.DeviceIdentification[j].Version = dd.DependentDeviceList[j].Version;
                                            }
                                        }
                                        DeviceCacheDescriptionDevicesDeviceDeviceIdentification idinfo = new DeviceCacheDescriptionDevicesDeviceDeviceIdentification();
                                        devs.Device.DeviceIdentification = idinfo;
                                        idinfo.Id = desc.DeviceIdentification.Id;
                                        idinfo.Type = desc.DeviceIdentification.Type;
                                        idinfo.Version = desc.DeviceIdentification.Version;
                                        DeviceCacheDescriptionDevicesDeviceDeviceInfo deviceinfo2 = new DeviceCacheDescriptionDevicesDeviceDeviceInfo();
                                        devs.Device.DeviceInfo = deviceinfo2;
                                        DeviceInfo deviceinfo3 = (DeviceInfo)desc.DeviceInfo;
                                        // ExportForDeviceCache also fills files and stringrefs.
                                        // Both were already collected for the modules above, so
                                        // the language files and strings below cover the device
                                        // and its modules together.
                                        deviceinfo3.ExportForDeviceCache(deviceinfo2, files, stringrefs);
                                        devs.Device.Connector = SaveConnectors(((IDeviceDescription2)desc).Connectors);
                                        if (desc is DeviceDescription)
                                        {
                                            devs.Device.LogicalDevice = SaveLogicalDevices(((DeviceDescription)desc).LogicalDeviceList);
                                        }
                                        // The Files block is written only when at least one
                                        // language file was collected.
                                        if (files.languages.Count > 0)
                                        {
                                            devs.Files = new DeviceCacheDescriptionDevicesFiles();
                                            devs.Files.@namespace = files.stNameSpace;
                                            devs.Files.Language = new DeviceCacheDescriptionDevicesFilesLanguage[files.languages.Count];
                                            int j = 0;
                                            foreach (FileTypeLanguageList ftl in files.languages)
                                            {
                                                devs.Files.Language[j] = new DeviceCacheDescriptionDevicesFilesLanguage();
                                                devs.Files.Language[j].lang = ftl.stLanguage;
                                                FileType[] f = new FileType[ftl.filelist.Count];
                                                devs.Files.Language[j].File = f;
                                                int k = 0;
                                                foreach (FileType fitem in ftl.filelist)
                                                {
                                                    f[k] = new FileType();
                                                    f[k].fileref = fitem.fileref;
                                                    f[k].identifier = fitem.identifier;
                                                    f[k].Item = fitem.Item;
                                                    k++;
                                                }
                                                j++;
                                            }
                                        }
                                        if (desc is DeviceDescription)
                                        {
                                            try
                                            {
                                                // For each string referenced during export, every
                                                // table entry with the same identifier and namespace
                                                // is copied, whatever its language. Entries are
                                                // grouped by namespace and then by language, and an
                                                // identifier and value pair already present in that
                                                // language is not added again. A reference "Name" in
                                                // namespace "local" with English and German entries
                                                // gives one namespace group with two languages of
                                                // one string each.
                                                LList<DescriptionDevicesStrings> liDescDevStrings = new LList<DescriptionDevicesStrings>();
                                                // Without a LocalizedStringTable that has entries,
                                                // no Strings block is written. Exceptions in this
                                                // part are swallowed and leave the block unset.
                                                LocalizedStringTable ht = ((DeviceDescription)desc).StringTable3 as LocalizedStringTable;
                                                if (ht != null && ht.Dictionary != null && ht.Dictionary.Count > 0)
                                                {
                                                    foreach (StringRef item in stringrefs)
                                                    {
                                                        foreach (KeyValuePair<LangRefKey, string> kvp in ht.Dictionary)
                                                        {
                                                            LangRefKey key = kvp.Key;
                                                            if (item.Identifier == key._stIdentifier && item.Namespace == key._stNamespace)
                                                            {
                                                                DeviceCacheDescriptionDevicesStringsLanguageString languageString = new DeviceCacheDescriptionDevicesStringsLanguageString();
                                                                languageString.identifier = key._stIdentifier;
                                                                languageString.Value = kvp.Value;

                                                                DescriptionDevicesStrings ddsLoc = null;
                                                                foreach (DescriptionDevicesStrings descDevStringI in liDescDevStrings)
                                                                {
                                                                    if (descDevStringI.stNamespace == key._stNamespace)
                                                                    {
                                                                        ddsLoc = descDevStringI;
                                                                        break;
                                                                    }
                                                                }
                                                                if (ddsLoc == null)
                                                                {
                                                                    ddsLoc = new DescriptionDevicesStrings();
                                                                    ddsLoc.stNamespace = key._stNamespace;
                                                                    liDescDevStrings.Add(ddsLoc);
                                                                }

                                                                DescriptionDevicesStringsLanguage ddsl = null;
                                                                foreach (DescriptionDevicesStringsLanguage ddslL in ddsLoc.liLanguages)
                                                                {
                                                                    if (ddslL.stLanguage == key._stLang)
                                                                    {
                                                                        ddsl = ddslL;
                                                                        break;
                                                                    }
                                                                }
                                                                if (ddsl == null)
                                                                {
                                                                    ddsl = new DescriptionDevicesStringsLanguage();
                                                                    ddsl.stLanguage = key._stLang;
                                                                    ddsLoc.liLanguages.Add(ddsl);
                                                                }

                                                                bool bFound = false;
                                                                foreach (DeviceCacheDescriptionDevicesStringsLanguageString languageStringLoc in ddsl.liLanguageStrings)
                                                                {
                                                                    if (languageStringLoc.identifier == languageString.identifier
                                                                        && languageStringLoc.Value == languageString.Value)
                                                                    {
                                                                        bFound = true;
                                                                        break;
                                                                    }
                                                                }
                                                                if (!bFound)
                                                                {
                                                                    ddsl.liLanguageStrings.Add(languageString);
                                                                }
                                                            }
                                                        }//foreach (KeyValuePair<LangRefKey, string> kvp in ht.Dictionary)
                                                    } // foreach (StringRef item in stringrefs)

                                                    if (liDescDevStrings.Count > 0)
                                                    {
                                                        // Converts the grouped lists into the serializer's
                                                        // arrays, in the order in which namespaces and
                                                        // languages were first met.
                                                        devs.Strings = new DeviceCacheDescriptionDevicesStrings[liDescDevStrings.Count];
                                                        for (int iGlobalIndex = 0; iGlobalIndex < liDescDevStrings.Count; iGlobalIndex++)
                                                        {
                                                            DescriptionDevicesStrings ddsToSerialize = liDescDevStrings[iGlobalIndex];

                                                            DeviceCacheDescriptionDevicesStrings devsToS = new DeviceCacheDescriptionDevicesStrings();
                                                            devs.Strings[iGlobalIndex] = devsToS;

                                                            devsToS.@namespace = ddsToSerialize.stNamespace;
                                                            devsToS.Language = new DeviceCacheDescriptionDevicesStringsLanguage[ddsToSerialize.liLanguages.Count];

                                                            for (int iIndLang = 0; iIndLang < ddsToSerialize.liLanguages.Count; iIndLang++)
                                                            {
                                                                DescriptionDevicesStringsLanguage ddsLangToSerialize = ddsToSerialize.liLanguages[iIndLang];

                                                                DeviceCacheDescriptionDevicesStringsLanguage devsLangToS = new DeviceCacheDescriptionDevicesStringsLanguage();
                                                                devsToS.Language[iIndLang] = devsLangToS;

                                                                devsLangToS.lang = ddsLangToSerialize.stLanguage;
                                                                devsLangToS.String = new DeviceCacheDescriptionDevicesStringsLanguageString[ddsLangToSerialize.liLanguageStrings.Count];
                                                                ddsLangToSerialize.liLanguageStrings.CopyTo(devsLangToS.String);
                                                            }
                                                        } // for (int iGlobalIndex = 0; iGlobalIndex < liDescDevStrings.Count; iGlobalIndex++)
                                                    } // if (liDescDevStrings.Count > 0)
                                                } // if (ht != null && ht.Dictionary != null && ht.Dictionary.Count > 0)
                                            }// try
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    i++;
                                } // foreach (IDeviceDescription desc in devices)
                                // An empty source gets no XML at all, not even a root element.
                                if (devices.Count > 0)
                                {
                                    serializer.Serialize(xmlwriter, devicecache);
                                }
                            }
                        }
                        catch
                        { }
                        finally
                        {
                            if (stream != null)
                            {
                                stream.Close();
                            }
                        }
                    }
                    catch
	                {
	                }

                    string stFilePath = GetDeviceCachePath(source);
                    // Recording the file's own write time keeps IsInitialized from treating this
                    // write as a change made by another instance.
                    if ((File.Exists(stFilePath) == true) && (source is RepositorySource))
                    {
                        (source as RepositorySource).LastCacheWrite = File.GetLastWriteTime(stFilePath);
                    }
                }
            } // foreach (RepositorySource source in sources)

            // Target settings are reloaded and the reimport check is rerun after every save,
            // including saves made per import.
            APEnvironment.TargetSettingsMgr.Reload();
            this.ReImportDevicesCheck();
        }

        /// <summary>
        /// load the device cache from an XML file
        /// </summary>
        public Boolean LoadDeviceCache()
        {
            // Returns true unless a source has no location, or a source whose cache yields no
            // devices has an existing directory with subdirectories. A source with no cache and an
            // empty or missing directory counts as loaded. Devices of readable sources are added
            // to _deviceCache even when the result is false.
            bool bCacheLoaded = true;
            foreach (IRepositorySource source in _sources)
            {
                if (!string.IsNullOrEmpty(source.LocationUrl))
                {
                    // Each source's cache file is read directly through FileSystemRepository,
                    // without scanning the device directories.
                    DeviceCollection liDescriptions = FileSystemRepository.GetAllDevicesFromCache(source);
                    if ((liDescriptions!=null) && (liDescriptions.Count > 0))
                    {
                        foreach (IDeviceDescription desc in liDescriptions)
                        {
                            _deviceCache.AddDevice(desc, source);
                        }
                    }
                    else
                    {
                        Uri strCurrentPath = new Uri(source.LocationUrl);
                        // overwrite only and resave if all repositories contains no caches. If 'On initialization we save the 
                        // Device cache to xml for any import, means we store a cache with size of 1. Other sources after 
                        // are could not read.***
                        if (Directory.Exists(strCurrentPath.LocalPath) == true)
                        {
                            // A directory with subdirectories but no usable cache means the cache
                            // has to be rebuilt by the caller.
                            if (Directory.GetDirectories(strCurrentPath.LocalPath).Length > 0)
                            {
                                bCacheLoaded = false;
                                // Don't break, since further configured repositories not necessarily has any cache. But saving
                                // the cache after the loop would also save a cache for this one...***
                            }
                        }
                        // Repository hat keine DeviceCache, noch nicht vorhanden...
                    }
                }
                else
                {
                    // A source without a location always forces a rebuild.
                    bCacheLoaded = false;
                }
            }

            return bCacheLoaded;
        }

        /// <summary>
        /// Ermittelt alle Geräte, bei welchen zum Import anstelle. Kann auf den im Speicher liegenden Descriptions durchgeführt
        /// werden, da das Pluginproblem schließlich das Problem ist.
        /// </summary>
        public void ReImportDevicesCheck()
        {
            // Rebuilds _liDevicesToUpdate from scratch. A converter is created from each factory.
            // Factories whose converter is not an IDeviceDescriptionConverter3 are left out, and
            // the others get a record even if nothing turns out to need reimport. A cached device
            // is checked when its type is among the converter's responsible types.
            // CheckUpdateImportFile decides the import list; for an IDeviceDescriptionConverter4
            // and a device with an external version set, CheckUpdateExternalConverterFile decides
            // the external list.
            DateTime dateStart = DateTime.Now;

            IDeviceCollection liDevices = _deviceCache.GetDevices();  
            _liDevicesToUpdate.Clear();
            foreach (IDeviceDescriptionConverterFactory factory in APEnvironment.CreateDeviceDescriptionConverterFactories())
            {
                ReimportData descConverterCheck = new ReimportData();
                try
                {
                    object obj = factory.Create();
                    descConverterCheck.factory = factory;
                    // The converter instance is kept in the record, and ReImportDeviceRepository
                    // later uses that same instance.
                    descConverterCheck.converter = obj as IDeviceDescriptionConverter3;
                    if (descConverterCheck.converter == null)
                    {
                        continue;
                    }
                    _liDevicesToUpdate.Add(descConverterCheck);

                    uint[] typeArray = descConverterCheck.converter.ResponsibleDeviceTypes;
                    if (typeArray == null)
                    {
                        continue;
                    }
                    // The foreach casts every cached description to DeviceDescription. Another
                    // type throws, and the catch ends this factory's checks but keeps whatever its
                    // record collected so far.
                    foreach (DeviceDescription descCurr in liDevices)
                    {
                        foreach (uint someTypeInList in typeArray)
                        {
                            // If a type is listed twice in ResponsibleDeviceTypes, a matching
                            // device is checked and queued twice.
                            if (someTypeInList == descCurr.DeviceIdentification.Type)
                            {
                                // The device's saved import plugin version is handed to the
                                // converter, which decides whether the device needs reimport.
                                if (descConverterCheck.converter.CheckUpdateImportFile(descCurr.ImportPluginVersion, descCurr))
                                {
                                    descConverterCheck.descriptions.Add(descCurr);
                                }
                                if ((descConverterCheck.converter is IDeviceDescriptionConverter4)
                                    && (descCurr.ExternalConverterPluginVersionSpecified)
                                    && ((descConverterCheck.converter as IDeviceDescriptionConverter4).CheckUpdateExternalConverterFile(descCurr.ExternalConverterPluginVersion, descCurr)))
                                {
                                    descConverterCheck.descriptionsExternalConverter.Add(descCurr);
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            // The timing is written only to debug output.
            DateTime dateEnd = DateTime.Now;
            TimeSpan ts = dateEnd - dateStart;
            System.Diagnostics.Debug.WriteLine("--- Performance of ReimportDevicesCheck: ---");
            System.Diagnostics.Debug.WriteLine("Overall: " + ts.ToString());

            //no hint to import for any device is given, don't spawn the balloon hint.
            if (this.NumberDevicesToReimport == 0)
            {
                // With nothing to reimport, the records are dropped, so ReImportDeviceRepository
                // sees an empty list and does not prompt.
                _liDevicesToUpdate.Clear();
            }
        }

        public bool ReimportDevicesAdvised
        {
            get
            { 
              // True when any record holds a description in either of its two lists.
              return NumberDevicesToReimport > 0;
            }
        }

        /// <summary>
        /// Only the import lists are searched; ExternalConverterShouldReimport checks the external
        /// converter lists.
        /// </summary>
        public bool DevDescShouldReimport(IDeviceDescription devdesc)
        {
            foreach(ReimportData ddConvCheck in _liDevicesToUpdate)
            {
                if (ddConvCheck.descriptions.Contains(devdesc))
                {
                    return true;
                }
            }
            return false;
        }

        public bool DevDescInvalid(IDeviceDescription devdesc)
        {
            // Reads the flag that is saved with the cache and set by a failed reimport; anything
            // that is not a DeviceDescription counts as valid.
            return ((devdesc is DeviceDescription)
                    && ((DeviceDescription)devdesc).DevDescInvalid);
        }

        public bool ExternalConverterShouldReimport(IDeviceDescription devdesc)
        {
            foreach(ReimportData ddConvCheck in _liDevicesToUpdate)
            {
                if (ddConvCheck.descriptionsExternalConverter.Contains(devdesc))
                {
                    return true;
                }
            }
            return false;
        }

        public bool ExternalConverterInvalid(IDeviceDescription devdesc )
        {
            // Requires both the invalid flag and a non-zero major version, so a version 0.x is
            // never reported as invalid.
            return ((devdesc is DeviceDescription)
                    && (((DeviceDescription)devdesc).ExternalConverterInvalid
                    & !(((DeviceDescription)devdesc).ExternalConverterPluginVersion.Major == 0)));
        }

        /// <summary>
        /// Counts the entries of both lists across all records. One factory with three import
        /// entries and one external entry, plus another with two import entries, gives six.
        /// </summary>
        private int NumberDevicesToReimport
        {
            get
            {
                int iCountAllDevicesToUpdate = 0;
                foreach (ReimportData ddConvCheck in this._liDevicesToUpdate)
                {
                    iCountAllDevicesToUpdate += ddConvCheck.descriptions.Count;
                    iCountAllDevicesToUpdate += ddConvCheck.descriptionsExternalConverter.Count;
                }
                return iCountAllDevicesToUpdate;
            }
        }

        /// <summary>
        /// Löst den Import der Devices bestimmter Repositories neu aus. Dazu gehören ggf. auch interne Devices!(HardwareConfiguration).
        /// </summary>
        /// <param name="treetableFiles"></param>
        public void ReImportDeviceRepository(TreeTableView treetableFiles)
        {
            // Runs only when ReImportDevicesCheck left records and the user answers Yes, with No
            // as the default. The progress total is the number of queued descriptions. Each record
            // is processed with its own converter: first its import list, then its external list,
            // then EndReImport and CleanUp. An exception that escapes a record skips only the rest
            // of that record.
            if (this._liDevicesToUpdate.Count > 0)
            {
                // The prompt text holds literal "\r" sequences, which are turned into real line
                // breaks.
                PromptResult result = APEnvironment.MessageService.Prompt(Strings.QueryReimportRepository.Replace("\\r", Environment.NewLine), PromptChoice.YesNo, PromptResult.No, "QueryReimportRepository");
                if (result == PromptResult.Yes)
                {
                    IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
                    progress.Abortable = false; 
                    progress.NextTask(Strings.MessageUpdate, NumberDevicesToReimport, string.Empty);
                    foreach (ReimportData updateInfo in this._liDevicesToUpdate)
                    {
                        try
                        {
                            IDeviceDescriptionConverter3 conv = updateInfo.converter as IDeviceDescriptionConverter3;
                            IDeviceDescriptionConverterFactory fac = updateInfo.factory;
                            bool bImportViaCreateFdtDevDesc3 = false;
                            // Factories that implement IFdtCreateDevDescFactory3 also get their
                            // sdd.xml and device.xml files passed to the converter in the import
                            // list.
                            if (fac is IFdtCreateDevDescFactory3)
                            {
                                bImportViaCreateFdtDevDesc3 = true;
                            }
                            // The factory's type guid is later handed to ImportDevice for extra
                            // descriptions. A factory without the attribute throws here, and its
                            // record is skipped.
                            Guid guidFactory =  (fac.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false)[0] as TypeGuidAttribute).Guid;
                            conv.StartReImport();
                            // Each pass removes the head of the list, either on a match or in the
                            // fallback at the end, so the loop ends after every queued description
                            // was tried once.
                            while (updateInfo.descriptions.Count > 0)
                            {
                                IDeviceDescription ddCurrent = updateInfo.descriptions[0];
                                IRepositorySource sourceLocal;
                                // The source holding the device comes from the cache. A device
                                // that is no longer cached leaves sourceLocal null, the next line
                                // throws, and this record ends.
                                _deviceCache.GetDevice(ddCurrent.DeviceIdentification, out sourceLocal);
                                Uri uri = new Uri(sourceLocal.LocationUrl);
                                string path = uri.LocalPath;
                                string r1 = FileSystemRepository.EscapeString(ddCurrent.DeviceIdentification.Id);
                                string r2 = FileSystemRepository.EscapeString(ddCurrent.DeviceIdentification.Version);
                                // The device directory is the source path plus the type, the
                                // escaped id and the escaped version. A type 4096 device, for
                                // example, resolves to "<source>\4096\<escaped id>\<escaped
                                // version>\".
                                path = Path.Combine(path, ddCurrent.DeviceIdentification.Type + @"\" + r1 + @"\" + r2 + @"\");
                                try
                                {
                                    LList<string> FilePathList = new LList<string>();
                                    // FileFilter is read as description and pattern pairs, with
                                    // the patterns split at ';'. "Files|*.xml;*.eds" searches the
                                    // directory for "*.xml" and then "*.eds", and a file matched
                                    // by two patterns is listed twice. An odd-length filter throws
                                    // at the last pair, and the description goes to the fallback.
                                    string[] arrStr1 = fac.FileFilter.Split('|');
                                    for (int i = 0; i < arrStr1.Length; i = i + 2)
                                    {
                                        String[] arrStr2 = arrStr1[i + 1].Split(';');
                                        foreach (String strExtension in arrStr2)
                                        {
                                            // Directory.GetFiles throws when the device directory
                                            // does not exist, which also sends this description to
                                            // the fallback.
                                            FilePathList.AddRange(Directory.GetFiles(path, strExtension));
                                        }
                                    }
                                    foreach (string xmlFileToImport in FilePathList)
                                    {
                                        // Files ending in sdd.xml or device.xml are skipped unless
                                        // the factory is an IFdtCreateDevDescFactory3.
                                        if ((!xmlFileToImport.ToLowerInvariant().EndsWith("sdd.xml")
                                            && !xmlFileToImport.ToLowerInvariant().EndsWith("device.xml"))
                                            || bImportViaCreateFdtDevDesc3)
                                        {

                                            FileStream stream = File.OpenRead(xmlFileToImport);
                                            // A node for the device is added to the install tree,
                                            // and the table is refreshed before converting; the
                                            // messages below attach to it through LastRootNode.
                                            DeviceInstallModel.Instance.AddNode(null, ddCurrent.DeviceInfo.Name, string.Empty, DeviceDescriptionMessageSeverity.None);
                                            treetableFiles.Update();
                                            treetableFiles.FitToControl(false, false);
                                            progress.TaskProgress(ddCurrent.DeviceInfo.Name, 1);

                                            // ReImport may produce several descriptions from one
                                            // file. The one with the same identification as
                                            // ddCurrent replaces device.xml in the device
                                            // directory and the cache entry, and ends the scan of
                                            // this file's results. Every other description
                                            // produced before that one is imported as a device of
                                            // its own through ImportDevice, with bReImport set and
                                            // the factory guid.
                                            if (conv.ReImport(stream, (string)xmlFileToImport, ddCurrent))
                                            {
                                                for (Int32 iDeviceDescCounter = 0; iDeviceDescCounter < conv.DeviceDescriptionCount; ++iDeviceDescCounter)
                                                { 
                                                  ChunkedMemoryStream ms = new ChunkedMemoryStream();
                                                  conv.GetDeviceDescription(iDeviceDescCounter, ms);
                                                  // The converter writes into ms and leaves Position
                                                  // at the written length, so a read stream limited to
                                                  // those bytes is built for parsing.
                                                  ChunkedMemoryStream msRead = new ChunkedMemoryStream(ms.ToArray(),0,(Int32)ms.Position);
                                                  DeviceDescription ddResult = DeviceDescriptionFile.LoadDeviceDescription(msRead, sourceLocal);

                                                  if (ddCurrent.DeviceIdentification.Equals(ddResult.DeviceIdentification))
                                                  {
                                                      // device.xml is overwritten with exactly the written
                                                      // bytes. The new description goes into the cache
                                                      // directly, so no installed or updated event is
                                                      // raised for it.
                                                      string xmlNew = Path.Combine(path, "device.xml");
                                                      FileStream xmlFile = File.Create(xmlNew);
                                                      xmlFile.Write(ms.ToArray(), 0, (int)ms.Position);
                                                      ms.Close();
                                                      xmlFile.Close();
                                                      this._deviceCache.AddDevice(ddResult, sourceLocal);
                                                      // Removing the description here keeps the fallback
                                                      // below from marking it invalid.
                                                      updateInfo.descriptions.Remove(ddCurrent);
                                                      break;
                                                  }

                                                  // GUID der FDT-Factory übergeben, die die Devices verarbeiten soll
                                                  ms.Position = 0;
                                                  // The directory of the converted file serves as
                                                  // source path. ImportDevice is called without
                                                  // saving, because saving reruns
                                                  // ReImportDevicesCheck, which would clear and refill
                                                  // _liDevicesToUpdate while the foreach above
                                                  // enumerates it.
                                                  string strSourcePath = System.IO.Path.GetDirectoryName(xmlFileToImport);
                                                  ImportDevice(ms, sourceLocal, strSourcePath, true, guidFactory, false);
                                                  // Converter messages are moved into the install tree
                                                  // after each extra description and again after the
                                                  // file, and cleared each time so none is shown
                                                  // twice.
                                                  if (conv is IDeviceDescriptionConverterMessages)
                                                  {
                                                      foreach(ConverterMessage messageCurrent in (conv as IDeviceDescriptionConverterMessages).Messages)
                                                      {
                                                          DeviceInstallModel.Instance.AddNode(DeviceInstallModel.Instance.LastRootNode, messageCurrent.Message, messageCurrent.Tooltip, messageCurrent.Severity);
                                                      }
                                                      (conv as IDeviceDescriptionConverterMessages).Messages.Clear();
                                                  }
                                                }
                                            }
                                            if (conv is IDeviceDescriptionConverterMessages)
                                            {
                                                foreach(ConverterMessage messageCurrent in (conv as IDeviceDescriptionConverterMessages).Messages)
                                                {
                                                    DeviceInstallModel.Instance.AddNode(DeviceInstallModel.Instance.LastRootNode, messageCurrent.Message, messageCurrent.Tooltip, messageCurrent.Severity);
                                                }
                                                (conv as IDeviceDescriptionConverterMessages).Messages.Clear();
                                            }
                                            stream.Close();
                                        }
                                    }
                                }
                                catch
                                { }

                                // A description still queued here means no produced description
                                // matched or something failed. The description stays as it was,
                                // but it is stamped with the converter's current import plugin
                                // version, flagged invalid and dequeued, so it is not tried again
                                // in this run.
                                if (updateInfo.descriptions.Contains(ddCurrent))
                                {
                                    (ddCurrent as DeviceDescription).ImportPluginVersion = conv.GetImportPluginVersion(ddCurrent);
                                    (ddCurrent as DeviceDescription).DevDescInvalid = true;
                                    updateInfo.descriptions.Remove(ddCurrent);
                                }
                            }//while (updateInfo.descriptions.Count > 0)

                            // The external converter list follows the same steps, but sdd.xml and
                            // device.xml are always skipped, no tree node is added and no messages
                            // are transferred.
                            while (updateInfo.descriptionsExternalConverter.Count > 0)
                            {
                                IDeviceDescription ddCurrent = updateInfo.descriptionsExternalConverter[0];
                                IRepositorySource sourceLocal;
                                this._deviceCache.GetDevice(ddCurrent.DeviceIdentification, out sourceLocal);
                                Uri uri = new Uri(sourceLocal.LocationUrl);
                                string path = uri.LocalPath;
                                string r1 = FileSystemRepository.EscapeString(ddCurrent.DeviceIdentification.Id);
                                string r2 = FileSystemRepository.EscapeString(ddCurrent.DeviceIdentification.Version);
                                path = Path.Combine(path, ddCurrent.DeviceIdentification.Type + @"\" + r1 + @"\" + r2 + @"\");
                                try
                                {
                                    LList<string> FilePathList = new LList<string>();
                                    string[] arrStr1 = fac.FileFilter.Split('|');
                                    for (int i = 0; i < arrStr1.Length; i = i + 2)
                                    {
                                        String[] arrStr2 = arrStr1[i + 1].Split(';');
                                        foreach (String strExtension in arrStr2)
                                        {
                                            FilePathList.AddRange(Directory.GetFiles(path, strExtension));
                                        }
                                    }
                                    foreach (string xmlFileToImport in FilePathList)
                                    {
                                        if (xmlFileToImport.ToLowerInvariant().EndsWith("device.xml")
                                            || xmlFileToImport.ToLowerInvariant().EndsWith("sdd.xml"))
                                        {
                                            continue;
                                        }

                                        FileStream stream = File.OpenRead(xmlFileToImport);
                                        progress.TaskProgress(ddCurrent.DeviceInfo.Name, 1);

                                        if (conv.ReImport(stream, (string)xmlFileToImport, ddCurrent))
                                        {
                                            for (Int32 iDeviceDescCounter = 0; iDeviceDescCounter < conv.DeviceDescriptionCount; ++iDeviceDescCounter)
                                            {
                                                ChunkedMemoryStream ms = new ChunkedMemoryStream();
                                                conv.GetDeviceDescription(iDeviceDescCounter, ms);
                                                ChunkedMemoryStream msRead = new ChunkedMemoryStream(ms.ToArray(), 0, (Int32)ms.Position);
                                                DeviceDescription ddResult = DeviceDescriptionFile.LoadDeviceDescription(msRead, sourceLocal);

                                                if (ddCurrent.DeviceIdentification.Equals(ddResult.DeviceIdentification))
                                                {
                                                    string xmlNew = Path.Combine(path, "device.xml");
                                                    FileStream xmlFile = File.Create(xmlNew);
                                                    xmlFile.Write(ms.ToArray(), 0, (int)ms.Position);
                                                    ms.Close();
                                                    xmlFile.Close();
                                                    this._deviceCache.AddDevice(ddResult, sourceLocal);
                                                    updateInfo.descriptionsExternalConverter.Remove(ddCurrent);
                                                    break;
                                                }

                                                // GUID der FDT-Factory übergeben, die die Devices verarbeiten soll
                                                ms.Position = 0;
                                                string strSourcePath = System.IO.Path.GetDirectoryName(xmlFileToImport);
                                                ImportDevice(ms, sourceLocal, strSourcePath, true, guidFactory, false);
                                            }
                                        }
                                        stream.Close();
                                    }
                                }
                                catch
                                { }

                                if (updateInfo.descriptionsExternalConverter.Contains(ddCurrent))
                                {
                                    // A converter without IDeviceDescriptionConverter4 leaves the
                                    // failed description unchanged; the description is dequeued
                                    // either way.
                                    if (conv is IDeviceDescriptionConverter4)
                                    {
                                        (ddCurrent as DeviceDescription).ExternalConverterPluginVersion = (conv as IDeviceDescriptionConverter4).GetExternalConverterPluginVersion(ddCurrent);
                                        (ddCurrent as DeviceDescription).ExternalConverterInvalid = true;
                                    }
                                    updateInfo.descriptionsExternalConverter.Remove(ddCurrent);
                                }

                            }//while (updateInfo.descriptionsExternalConverter.Count > 0)
                            // Closes the reimport session that StartReImport opened for this
                            // record.
                            conv.EndReImport();
                            conv.CleanUp();
                        }
                        catch
                        {
                        }
                    } // foreach (ReimportData updateInfo in this._liDevicesToUpdate )                    
                    // One save after all records writes the new descriptions to the cache files
                    // and rebuilds the reimport queue.
                    SaveDeviceCache();
                    progress.Finish();
                }
            }
        }

        /// <summary>
        /// Guid of the converter factory to be used for import of devices, for example for plugin update.
        /// </summary>
        public Guid ConverterFactoryGuid
        {
            // The public ImportDevice overloads pass this value to FileSystemRepository as the
            // converter factory guid. It stays until it is set again, so it also applies to later
            // imports.
            get { return _converterFactoryGuid; }
            set { _converterFactoryGuid = value; }
        }

        #region Events

        protected virtual void OnDescriptionInstalled(IRepositorySource src, IDeviceIdentification devId)
        {
            // The arguments are built even when there are no subscribers; handlers are called
            // through the WeakMulticastDelegate with this repository as sender.
            DeviceRepositoryEventArgs args = new DeviceRepositoryEventArgs(src, devId);
            if (_ehDescriptionInstalled != null)
            {
                _ehDescriptionInstalled.Invoke(new object[] { this, args });
            }
        }

        protected virtual void OnDescriptionUpdated(IRepositorySource src, IDeviceIdentification devId)
        {
            DeviceRepositoryEventArgs args = new DeviceRepositoryEventArgs(src, devId);
            if (_ehDescriptionUpdated != null)
            {
                _ehDescriptionUpdated.Invoke(new object[] { this, args });
            }
        }

        protected virtual void OnDescriptionUninstalled(IRepositorySource src, IDeviceIdentification devId)
        {
            DeviceRepositoryEventArgs args = new DeviceRepositoryEventArgs(src, devId);
            if (_ehDescriptionUninstalled != null)
            {
                _ehDescriptionUninstalled.Invoke(new object[] { this, args });
            }        
        }

        #endregion

        #region IDeviceRepository Event Definitions

        public event DescriptionEventHandler DescriptionInstalled
        {
            add
            {
                // Handlers are kept in a WeakMulticastDelegate through CombineUnique and taken out
                // with Remove; the three events work the same way.
                _ehDescriptionInstalled = WeakMulticastDelegate.CombineUnique (_ehDescriptionInstalled, value);               
            }

            remove
            {
                _ehDescriptionInstalled = WeakMulticastDelegate.Remove (_ehDescriptionInstalled, value);
            }
        }

        public event DescriptionEventHandler DescriptionUpdated
        {
            add
            {
                _ehDescriptionUpdated = WeakMulticastDelegate.CombineUnique (_ehDescriptionUpdated, value);               
            }

            remove
            {
                _ehDescriptionUpdated = WeakMulticastDelegate.Remove (_ehDescriptionUpdated, value);
            }
        }

        public event DescriptionEventHandler DescriptionUninstalled
        {
            add
            {
                _ehDescriptionUninstalled = WeakMulticastDelegate.CombineUnique (_ehDescriptionUninstalled, value);               
            }

            remove
            {
                _ehDescriptionUninstalled = WeakMulticastDelegate.Remove (_ehDescriptionUninstalled, value);
            }
        }

        #endregion

        #region Private Fields

        Dictionary<Guid, IDeviceCategory> _deviceCategoriesByGuid = new Dictionary<Guid, IDeviceCategory>();
        Dictionary<int, IDeviceCategory> _deviceCategoriesById = new Dictionary<int, IDeviceCategory>();
        /// <summary>
        /// Re-entry guard used by Initialize.
        /// </summary>
        bool _bInitInProgress                           = false;
        /// <summary>
        /// Null until InitializeDeviceCache runs, and replaced whenever Initialize runs again.
        /// </summary>
        DeviceCache _deviceCache                        = null;
        /// <summary>
        /// Created on the first GetVendorDescription call and not reset by Initialize, so cached
        /// vendors survive a reinitialization.
        /// </summary>
        VendorCache _vendorCache = null;
        /// <summary>
        /// Null until the first Initialize, and rebuilt from the options on every initialization.
        /// </summary>
        RepositorySourceList _sources                   = null;
        RepositorySource _defaultRepository;
        /// <summary>
        /// IsInitialized clears this when a cache file changes on disk.
        /// </summary>
        bool _bIsInitialized                            = false;
        WeakMulticastDelegate _ehDescriptionInstalled   = null;
        WeakMulticastDelegate _ehDescriptionUpdated     = null;
        WeakMulticastDelegate _ehDescriptionUninstalled = null;
        /// <summary>
        /// Filled by ReImportDevicesCheck with one record per converter factory and drained by
        /// ReImportDeviceRepository.
        /// </summary>
        LList<ReimportData> _liDevicesToUpdate          = new LList<ReimportData>();
        Guid _converterFactoryGuid                      = Guid.Empty;

        #endregion //PrivateFields
    } // Class DeviceRepository
} // Namespace
