/*
 * Gathers device and fieldbus adapter descriptions from a built-in XML file and a per-installation
 * third-party XML file, and lets callers add or remove third-party entries and save them. The
 * built-in lists are read once by Load and kept, while third-party devices are added to fresh
 * copies on every Load. The third-party reader and writer share one cached XDocument, so edits
 * made through the writer appear in later Loads. If the third-party folder is empty, the reader
 * and writer stay null: only built-in data loads, and add, remove and save do nothing.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.FenlaRex.Core
{
    internal class DeltaDevicePropertyProvider : IDevicePropertyProvider, IDisposable
    {
        /// <summary>
        /// Filled by Load on its first successful read and then handed out only as copies, so
        /// callers never change these lists.
        /// </summary>
        private IList<IDiaDeviceProperty> _builtinDevices = new List<IDiaDeviceProperty>();
        private IList<IDiaFieldbusAdapterProperty2> _builtinAdapters = new List<IDiaFieldbusAdapterProperty2>();

        private readonly IDevicePropertyReader _3rdPartyDevicesReader;
        private readonly IDevicePropertyWriter _3rdPartyDevicesWriter;
        private readonly string _builtInDeviceXmlFileName;
        private string _3rdPartyDeviceXmlFileName;

        private FBusType _supportedFieldbusType;
        private const string THIRD_PARTY_DEVICE_FILE_NAME = "_3rdPartyDevice_{0}.xml";

        public IList<IDiaDeviceProperty> BuiltInDevices
        {
            get
            {
                return _builtinDevices;
            }
        }

        public FBusType SupportedFieldbusType
        {
            get
            {
                return _supportedFieldbusType;
            }
        }

        private XDocument _3rdPartyXDoc;

        public DeltaDevicePropertyProvider()
        {
            _builtInDeviceXmlFileName = Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "Device", "Device.xml");
            var folder = APEnvironment.FileHelper.GetSystemPath("Third Party Devices");
            
            if(!String.IsNullOrEmpty(folder))
            {
                string fNameFormat = Path.Combine(folder, THIRD_PARTY_DEVICE_FILE_NAME);
                // The version becomes "1_0_0", so the file name ends up as
                // "_3rdPartyDevice_1_0_0.xml" inside the folder.
                string version = "1.0.0".Replace('.', '_');
                _3rdPartyDeviceXmlFileName = string.Format(fNameFormat, version);
                // Both calls go through ThirdPartyXDoc, and the second returns the cached
                // instance, so the reader and writer hold the same document.
                _3rdPartyDevicesReader = new DevicePropertyReader(ThirdPartyXDoc);
                _3rdPartyDevicesWriter = new DeltaDevicePropertyWriter(ThirdPartyXDoc, _3rdPartyDeviceXmlFileName, true);
            }

            // Unsaved third-party changes are written out when the engine exits, even if Save was
            // never called.
            APEnvironment.Engine.Exiting += OnSystemExit;
        }

        public bool Load(out IList<IDiaDeviceProperty> allDevices, out IList<IDiaFieldbusAdapterProperty2> allAdapters)
        {
            // The built-in file is read again only while both lists are still empty, as happens
            // when the file was missing or yielded nothing.
            if (!_builtinDevices.Any() && !_builtinAdapters.Any())
            {
                var reader = new DevicePropertyReader(BuiltinXDoc);
                
                reader.GetAllAdapters(ref _builtinAdapters);
                foreach (var adp in _builtinAdapters)
                {
                    // Adapters whose fieldbus value is 0x800 or above stay in the adapter list but
                    // add no flags to SupportedFieldbusType.
                    if ((int)adp.FieldbusType < 0x800)
                    {
                        _supportedFieldbusType |= adp.FieldbusType;
                    }
                }

                reader.GetAllDevices(ref _builtinDevices);
            }

            // Copies keep third-party entries out of the cached built-in lists. Adapters come only
            // from the built-in file.
            allDevices = new List<IDiaDeviceProperty>(_builtinDevices);
            allAdapters = new List<IDiaFieldbusAdapterProperty2>(_builtinAdapters);
            
            // Appends the third-party devices from the shared document to the copy, so it reflects
            // changes made since the last save.
            _3rdPartyDevicesReader?.GetAllDevices(ref allDevices);

            return true;
        }

        public void Save()
        {
            _3rdPartyDevicesWriter?.Save();
        }

        public bool AddDevice2Repo(IDeviceDescription deviceDesc)
        {
            if (deviceDesc == null)
            {
                return false;
            }

            if (!deviceDesc.IsSupportedFieldbus())
            {
                return false;
            }

            // A null writer means no third-party folder was found, so the add is reported as
            // failed.
            return _3rdPartyDevicesWriter?.AddDeviceInfo(deviceDesc) ?? false;
        }

        public bool RemoveDeviceInfo(IDeviceIdentification deviceId)
        {
            if (deviceId == null)
            {
                return false;
            }

            return _3rdPartyDevicesWriter?.RemoveDeviceInfo(deviceId) ?? false;
        }

        protected XDocument BuiltinXDoc
        {
            get
            {
                // A missing file gives an empty document. Unlike ThirdPartyXDoc, this is not
                // cached, and the file is read again on each access.
                if (!File.Exists(_builtInDeviceXmlFileName))
                {
                    return new XDocument();
                }

                return XDocument.Load(_builtInDeviceXmlFileName);
            }
        }

        protected XDocument ThirdPartyXDoc
        {
            get
            {
                if (_3rdPartyXDoc != null)
                {
                    return _3rdPartyXDoc;
                }

                // Without a file, a new document is built with a DeviceDescription root and
                // Version attribute, and is written only when the writer saves.
                if (!File.Exists(_3rdPartyDeviceXmlFileName))
                {
                    _3rdPartyXDoc = new XDocument();
                    var deviceDescription = new XElement("DeviceDescription", new XAttribute("Version", "1.0.0"));
                    _3rdPartyXDoc.Add(deviceDescription);
                }
                else
                {
                    _3rdPartyXDoc = XDocument.Load(_3rdPartyDeviceXmlFileName);
                }
                return _3rdPartyXDoc;
            }
        }

        private void OnSystemExit()
        {
            _3rdPartyDevicesWriter?.Save();
        }

        #region IDisposable Support

        //To detect redundant calls
        private bool _disposed = false;

        //This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            //Do not change this code. Put cleanup code in Dispose(bool disposing).
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Only the writer needs releasing here. The shared document and the reader hold
            // nothing to dispose.
            if (disposing)
            {
                (_3rdPartyDevicesWriter as DeltaDevicePropertyWriter)?.Dispose();
            }

            _disposed = true;
        }

        #endregion
    }
}
