/*
 * Default for the common checks that receive an SDO but no check case. Its precondition is
 * delegated to ValidatorUtility.CheckExpression and its Check accepts everything, so subclasses
 * such as IsSDOMissing and IsSDOMultiple override only Check and CheckPoint.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{DEA0281C-2B9A-4B8C-AFB0-BF58B878AA12}")]
    internal class CommonCheckerBase : ICommonChecker
    {
        public virtual string CheckPoint
        {
            get
            {
                return "CommonCheckerBase";
            }
        }

        public virtual bool PreCheck(IDeviceObject driveObject, IDeviceObject axisObject, IPreCondition preCondition)
        {
            return ValidatorUtility.CheckExpression(driveObject, axisObject, preCondition);
        }

        public virtual bool Check(IDeviceObject deviceObject, ISDOData sdo, IValidationResult result)
        {
            return true;
        }
    }
}
