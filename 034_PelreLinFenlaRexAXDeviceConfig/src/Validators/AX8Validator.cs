/*
 * Validates AX8-series controllers after compile by adding series-specific checks on top of the
 * shared Ethernet-limit validation. The AX8 series gets a multi-port subnet check, compatible AX8
 * Linux controllers get a Modbus COM data-bits check, and AX8Basic gets a device-count check.
 * Helpers are reached through properties over APEnvironment.
 */
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Utilites;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Component.Validator;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    [TypeGuid("{139E2691-577B-4F29-AAF8-5C79078115FE}")]
    public class AX8Validator : AXWithDeviceEthernetLimitValidator
    {
        #region Constants
        /// <summary>
        /// Connector id and parameter id passed to Utility.GetDeviceParamValue to read a Modbus COM
        /// object's data bits; the value read must equal REQUIRED_DATABIT.
        /// </summary>
        private const int COM_CONNECTOR_ID = 2;
        private const long PARAM_ID_DATABITS = 9203;
        private const uint REQUIRED_DATABIT = 8;
        #endregion
        public AX8Validator()
        {
            this.controllerDeviceType = DeviceTypeConstants.AX8_DEVICE_SERIES;
        }

        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            // As in AX5Validator, each check is called before && ret, so every applicable check
            // runs and ret is false if any failed. The three conditions are independent, so a
            // device that matches several of them gets several checks.
            var ret = base.ValidateAfterCompile(deviceObj, result);
            ret = ValidateIPSettings(deviceObj, result) && ret;
            var deviceObj5 = deviceObj as IDeviceObject5;
            if (deviceObj5 == null)
                return ret;
            else
            {
                if (APEnvironment.DeviceTypeHelper.IsSameDevice(deviceObj5.DeviceIdentificationNoSimulation, DeviceTypeConstants.AX8_DEVICE_SERIES))
                    ret = ValidateSameSubnet4MultiplePorts(deviceObj, result) && ret;
                if (AxDeviceConfigHelper.IsCompatibleAX8LinuxController(deviceObj5))
                    ret = ValidateModbusCOM(deviceObj, result) && ret;
                if (APEnvironment.DeviceTypeHelper.IsSameDevice(deviceObj5.DeviceIdentificationNoSimulation, DeviceTypeConstants.AX8Basic_DEVICE_SERIES))
                    ret = ValidateDeviceInEthernetNum(deviceObj, result) && ret;
            }
            return ret;
        }

        /// <summary>
        /// Walks every descendant of the device's node and skips objects that are not
        /// IDeviceObject5 or are excluded from build. For each object that Is3SModbusCOM accepts,
        /// the data-bits text must parse as a uint equal to 8, so "7", empty text or a missing
        /// value fails. The first failure adds one error naming the validated device and returns
        /// false at once, so later COM objects are not checked.
        /// </summary>
        protected bool ValidateModbusCOM(IDeviceObject devObject, IValidationResult result)
        {
            if (devObject == null)
                return true;
            
            int nProjHand = devObject.MetaObject.ProjectHandle;
            IDeviceObject5 dObj = devObject as IDeviceObject5;
            IPSNode node = PSHelper.FindNode(devObject.MetaObject.ObjectGuid, nProjHand);

            // Find 3S_Modbus_COM object, it should contains only databits = 8
            foreach (IPSNode child in PSHelper.GetAllChildren<IDeviceObject>(node))
            {
                IDeviceObject5 subChild = DeviceObjectHelper.GetDeviceObject(child.ObjectGuid, nProjHand) as IDeviceObject5;

                if (subChild != null)
                {
                    if (ObjectHelper.IsExcludedFromBuild(subChild.MetaObject))
                        continue;
                    if (Is3SModbusCOM(subChild))
                    {
                        uint nValue;
                        if (!uint.TryParse(Utility.GetDeviceParamValue(subChild, COM_CONNECTOR_ID, PARAM_ID_DATABITS), out nValue) || nValue != REQUIRED_DATABIT)
                        {
                            // The message carries no object GUID, unlike the AX5 checks, and is
                            // formatted with the invariant culture.
                            string strInvalidValue = string.Format(CultureInfo.InvariantCulture, Resource.VALIDATOR_ERROR_MSG_AX8_NOWINDOWS_MODBUS_DATABITS, dObj.MetaObject.Name);
                            ValidationHelper.AddMessage(result, Severity.Error, strInvalidValue);
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Because they are virtual, a subclass can override ValidationHelper and ObjectHelper to
        /// supply other helpers; DeviceObjectHelper below is not virtual.
        /// </summary>
        protected virtual IValidationHelper ValidationHelper
        {
            get { return APEnvironment.ValidationHelper; }
        }

        protected virtual IObjectHelper ObjectHelper
        {
            get { return APEnvironment.ObjectHelper; }
        }

        protected IDeviceObjectHelper DeviceObjectHelper
        {
            get { return APEnvironment.DeviceObjectHelper; }
        }
    }
}
