/*
 * Base for the checkers that compare SDO values with fixed defaults. Execute stores the SDO list
 * and device object and fetches the axis connector into protected fields. Subclasses call it
 * before using ValidateDefaultValue or GetSDOValue, which read those fields. It matches every
 * device.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{C56E7B0C-DBC9-495A-AD1E-0898738F29D4}")]
    class PosVelCheckerBase : IDeviceChecker
    {
        protected IList<ISDOData> _sdoList = null;
        protected IDeviceObject _deviceObject = null;
        protected IConnector axisConnector = null;
        protected const int MODE_2 = 2;
        protected const int MODE_3 = 3;
        protected const int MODE_4 = 4;
        protected const int MODE_8 = 8;
        public MatchCode GetMatch(IDeviceIdentification id)
        {
            return MatchCode.Device;
        }

        public virtual string CheckPoint
        {
            get
            {
                return "PosVelCheckerBase";
            }
        }

        /// <summary>
        /// Always returns true. Overrides call it only to fill the shared fields, and axisConnector
        /// may be null when the axis has no such connector.
        /// </summary>
        public virtual bool Execute(IDeviceObject deviceObject, IDeviceObject axisObject, IList<ISDOData> sdoList, IValidationResult result)
        {
            _sdoList = sdoList;
            _deviceObject = deviceObject;
            axisConnector = Utility.GetConnector(axisObject, Constants.AXIS_CONNECTOR_ID);
            return true;
        }

        /// <summary>
        /// True only when the SDO can be read as an integer and equals the expected value. A
        /// missing or unreadable SDO counts as "not default".
        /// </summary>
        protected bool ValidateDefaultValue(string keyName, uint defaultValue)
        {
            return GetSDOValue(keyName, out int curVel) && curVel == defaultValue;
        }

        /// <summary>
        /// Uses only the first entry of ValueList. It returns false with value 0 when the key is
        /// absent, the SDO failed its common case, the list is empty, or the text does not convert
        /// to a 32-bit integer.
        /// </summary>
        protected bool GetSDOValue(string keyName, out int value)
        {
            value = 0;
            ISDOData sdoItem = _sdoList.FirstOrDefault(sdoData => sdoData.SDOConfig.KeyName == keyName);
            if (sdoItem == null || !sdoItem.CommonCasePassed || sdoItem.ValueList.Count == 0)
            {
                return false;
            }

            string value_str = sdoItem.ValueList[0];
            try
            {
                value = Convert.ToInt32(value_str, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
