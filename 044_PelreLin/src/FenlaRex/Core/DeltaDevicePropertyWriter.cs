using System;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core
{
    /// <summary>
    /// Handles the update and saving of device properties
    /// </summary>
    public class DeltaDevicePropertyWriter : IDevicePropertyWriter, IDisposable
    {
        string _fileName;
        XDocument _xDocument;
        bool _isDirty = false;
        // Guards the document and the dirty flag: the auto-save timer saves on a pool thread.
        readonly object _lock = new object();

        bool _isDisposed = false;
        private readonly Timer _autoSaveTimer;
        private const int _autoSavePeriod = 60 * 1000;

        public DeltaDevicePropertyWriter(XDocument xDoc, string fileName, bool autoSave)
        {
            _xDocument = xDoc;
            _fileName = fileName;
            if (autoSave)
            {
                // The timer is created stopped (due time Infinite) and only starts once IsDirty
                // becomes true. With autoSave off it stays null, and every ?. call on it does
                // nothing. A tick that cannot write (file locked, folder not writable) keeps the
                // writer dirty, and the next tick tries again.
                _autoSaveTimer = new Timer((obj) => { try { Save(); } catch (Exception) { } }, this, Timeout.Infinite, _autoSavePeriod);
            }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            private set
            {
                // The timer is rearmed only when the flag changes. Later edits while already dirty
                // do not push the save back, so the first unsaved change is written within about
                // 60 s (60 * 1000 ms).
                if (_isDirty != value)
                {
                    _isDirty = value;
                    if (value)
                    {
                        _autoSaveTimer?.Change(_autoSavePeriod, _autoSavePeriod);
                    }
                    else
                    {
                        // Stops the periodic callback until the next change marks the writer dirty
                        // again.
                        _autoSaveTimer?.Change(Timeout.Infinite, _autoSavePeriod);
                    }
                }
            }
        }

        /// <summary>
        /// Update the property file with device information
        /// </summary>
        public void Save()
        {
            lock (_lock)
            {
                // Nothing is written when there are no changes. This also makes a timer tick after a
                // manual save a no-op.
                if (!IsDirty)
                {
                    return;
                }

                // create the directory if not found
                string folderName = System.IO.Path.GetDirectoryName(_fileName);
                if (!System.IO.Directory.Exists(folderName))
                {
                    System.IO.Directory.CreateDirectory(folderName);
                }

                _xDocument.Save(_fileName);

                // Cleared only after the write returns; no edit can come in between, as edits take
                // the same lock. If Save throws, the writer stays dirty and the timer keeps firing.
                IsDirty = false;
            }
        }

        /// <summary>
        /// Add a slave device information into device property file.
        /// </summary>
        public bool AddDeviceInfo(IDeviceDescription deviceDesc)
        {
            if (GetProductType(deviceDesc) != ProductType.Slave)
            {
                return false;
            }

            IDeviceIdentification deviceId = deviceDesc.DeviceIdentification;

            lock (_lock)
            {
                // Check if the device is already in the file
                XElement device = FindDeviceInfo(deviceId);
                // A matching entry is rewritten in place, so re-adding a device keeps its DeviceSeries
                // and never duplicates the element.
                if (device != null)
                {
                    UpdateDeviceInfo(device, deviceDesc);
                }
                else
                {
                    InsertDeviceInfo(deviceDesc);
                }

                // Set for any slave device, even when InsertDeviceInfo or UpdateDeviceInfo returns
                // early without writing.
                IsDirty = true;
            }

            return true;
        }

        /// <summary>
        /// remove a device infomation from device property file.
        /// </summary>
        public bool RemoveDeviceInfo(IDeviceIdentification deviceId)
        {
            bool ret = false;

            lock (_lock)
            {
                XElement device = FindDeviceInfo(deviceId);
                if (device != null)
                {
                    device.Remove();

                    IsDirty = true;

                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Fine the device information with given DeviceIdentification in the device property file
        /// </summary>
        protected XElement FindDeviceInfo(IDeviceIdentification deviceId)
        {
            // A null identification matches nothing, so RemoveDeviceInfo returns false for it.
            if (deviceId == null)
            {
                return null;
            }

            // Set Device Node.
            var listDevice = from device in _xDocument.Descendants("Device")
                             let type = device.Attribute("Type")
                             let id = device.Attribute("Id")
                             let version = device.Attribute("Version")
                             where type != null && type.Value == deviceId.Type.ToString()
                                   && id != null && string.Equals(deviceId.Id, id.Value, StringComparison.OrdinalIgnoreCase)
                                   && version != null && version.Value == deviceId.Version
                             select device;

            if (listDevice.Any())
            {
                return listDevice.First();
            }

            return null;
        }

        /// <summary>
        /// Insert the slave device info
        /// </summary>
        /// <param name="deviceDesc">the device description</param>
        protected void InsertDeviceInfo(IDeviceDescription deviceDesc)
        {
            IDeviceIdentification deviceId = deviceDesc.DeviceIdentification;
            if (!(deviceDesc.DeviceInfo is IDeviceInfo5))
            {
                return;
            }

            // DeviceSeries is the count of Device elements at insertion time. With 3 existing
            // entries the new one gets "3". Existing values are not renumbered when a device is
            // removed.
            int iTotalDevice = 0;
            var devices = _xDocument.Descendants("Device");
            if (devices != null && devices.Any())
            {
                iTotalDevice = devices.Count();
            }

            // Create new product node to add.
            XElement deviceAdd = new XElement("Device",
                                  new XAttribute("DeviceSeries", iTotalDevice.ToString()),
                                  new XAttribute("Type", deviceId.Type.ToString()),
                                  new XAttribute("Id", deviceId.Id.ToString()),
                                  new XAttribute("Version", deviceId.Version.ToString()));

            // The children are filled in before the element is attached to the document.
            UpdateDeviceInfo(deviceAdd, deviceDesc);

            // Add to document
            _xDocument.Root.Add(deviceAdd);
        }

        /// <summary>
        /// Update the slave device information
        /// </summary>
        protected void UpdateDeviceInfo(XElement deviceElement, IDeviceDescription deviceDesc)
        {
            if (!(deviceDesc.DeviceInfo is IDeviceInfo5 deviceInfo))
            {
                return;
            }

            if (deviceElement == null || deviceInfo == null)
            {
                return;
            }

            // Drops the old child elements but keeps the attributes, so the identity and
            // DeviceSeries survive a rewrite.
            deviceElement.RemoveNodes();

            deviceElement.Add(new XElement("Name", deviceInfo.Name));
            deviceElement.Add(new XElement("Description", deviceInfo.Description));
            deviceElement.Add(new XElement("Vendor", deviceInfo.Vendor));

            ProductType productType = GetProductType(deviceDesc);
            deviceElement.Add(new XElement("ProdType", productType.ToString()));

            foreach (int cate in deviceInfo.Categories)
            {
                deviceElement.Add(new XElement("Category", cate.ToString()));
            }

            foreach (ISubTypeCategory subTypeCate in deviceInfo.SubTypeCagegories)
            {
                XElement subCategoryElement = new XElement("SubCategory", subTypeCate.SubCategory.Default);
                subCategoryElement.Add(new XAttribute("TypeCategory", subTypeCate.SubTypeCategory));

                // The parent attribute is written only when it is non-empty.
                if (!string.IsNullOrEmpty(subTypeCate.ParentSubTypeCategory))
                {
                    subCategoryElement.Add(new XAttribute("ParentTypeCategory", subTypeCate.ParentSubTypeCategory));
                }

                deviceElement.Add(subCategoryElement);
            }
        }

        // device repository of devices with the given type maintained by ElreVia
        protected IDeviceRepository7 DeviceRepository
        {
            get
            {
                return APEnvironment.ElreViaDevRepo;
            }
        }

        /// <summary>
        /// get the fieldbus connector of a device
        /// </summary>
        protected IConnector GetChildConnector(IDeviceIdentification deviceId)
        {
            IDeviceDescription psDesc = DeviceRepository.GetDevice(deviceId);
            // Returns the first connector with the Child role, or null if there is none.
            foreach (var cntr in psDesc.Connectors)
            {
                if (!(cntr is IConnector connector))
                {
                    System.Diagnostics.Debug.Assert(false);
                    continue;
                }

                if (connector.ConnectorRole == ConnectorRole.Child)
                {
                    return connector;
                }
            }

            return null;
        }

        /// <summary>
        /// true if the given child connector (type) is a slave declared by a master (type)
        /// </summary>
        protected bool IsSlaveConnector(int masterType, IConnector childConnector)
        {
            // True as soon as any device of masterType has a parent connector whose Interface
            // equals the child's, ignoring case.
            foreach (IDeviceDescription desc in DeviceRepository.GetAllDevices())
            {
                if (desc.DeviceIdentification.Type != masterType)
                {
                    continue;
                }

                foreach (var master in desc.Connectors)
                {
                    if (!(master is IConnector connector))
                    {
                        System.Diagnostics.Debug.Assert(false);
                        continue;
                    }

                    if (connector.ConnectorRole != ConnectorRole.Parent)
                    {
                        continue;
                    }

                    if (connector.Interface.Equals(childConnector.Interface, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected ProductType GetProductType(IDeviceDescription deviceDesc)
        {
            // A device counts as a slave only when fieldbus info is found and its node role is
            // Slave.
            if (Utility.GetFieldbusInfo(deviceDesc, out FBusType fBusType, out FieldbusNodeRole fBusNodeRole))
            {
                if (fBusNodeRole != FieldbusNodeRole.Slave)
                {
                    return ProductType.Unknown;
                }

                return ProductType.Slave;
            }

            return ProductType.Unknown;
        }

        #region IDisposable Support

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Only the timer is released. Pending changes are not written here.
                _autoSaveTimer?.Dispose();
            }

            _isDisposed = true;
        }
        #endregion
    }
}
