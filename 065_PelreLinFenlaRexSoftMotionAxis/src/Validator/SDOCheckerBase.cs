/*
 * Default ISDOChecker. It matches at MatchCode.Device, its PreCheck records the drive and axis
 * objects and always passes, and its Check accepts every SDO; subclasses override the parts they
 * need.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Constant;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{02843FFD-1A57-4C8B-8A70-4E1A055F3492}")]
    internal class SDOCheckerBase : ISDOChecker
    {
        /// <summary>
        /// Filled only by this class's PreCheck; subclasses that override PreCheck without calling
        /// base leave both fields unset.
        /// </summary>
        protected IDeviceObject _driveObject;
        protected IDeviceObject _axisObject;

        public virtual string CheckPoint
        {
            get
            {
                return "Base";
            }
        }

        public virtual MatchCode GetMatch(IDeviceObject driveObject, IDeviceObject axisObject)
        {
            return MatchCode.Device;
        }

        public virtual bool PreCheck(IDeviceObject driveObject, IDeviceObject axisObject, IPreCondition preCondition)
        {
            _driveObject = driveObject;
            _axisObject = axisObject;
            return true;
        }

        public virtual bool Check(IDeviceObject deviceObject, ISDOData sdo, ICheckPoint checkCase, IValidationResult result)
        {
            return true;
        }
    }
}
