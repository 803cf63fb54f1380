/*
 * Simple settable holders for a device's identification (type, id and version) and, in the derived
 * class, a module id. They let callers build IDeviceIdentification or IModuleIdentification values
 * without a real device.
 */
using System;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    /// <summary>Helper class to generate IDeviceIdentification</summary>
    internal class DeviceID : IDeviceIdentification
    {
        public int Type
        {
	        get
            {
                return _nType;
            }
	        set
            {
                _nType = value;
            }
        }

        public string Id
        {
	        get
            {
                return _stId;
            }
	        set
            {
                _stId = value;
            }
        }

        public string Version
        {
	        get
            {
                return _stVersion;
            }
	        set
            {
                _stVersion = value;
            }
        }

        private int _nType;
        private string _stId;
        private string _stVersion;
    }


    /// <summary>Helper class to generate IModuleIdentification</summary>
    internal class ModuleID : DeviceID, IModuleIdentification
    {
        #region IModuleIdentification Member

        /// <summary>
        /// ApplyDeviceIdentification in UpdateDeviceModel checks for IModuleIdentification. An
        /// instance of this class therefore also carries its module id there, while a plain
        /// DeviceID clears it.
        /// </summary>
        public string ModuleId
        {
            get
            {
                return _stModuleId;
            }
            set
            {
                _stModuleId = value;
            }
        }

        #endregion

        private string _stModuleId;
    }
}
