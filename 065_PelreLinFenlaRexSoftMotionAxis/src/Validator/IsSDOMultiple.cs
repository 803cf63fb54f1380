/*
 * Warns when an SDO carries more than one value, using a fixed Warning severity rather than one
 * looked up per SDO or check case.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using System.Globalization;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{274A7330-9252-4A59-A39B-8653999467F6}")]
    internal class IsSDOMultiple : CommonCheckerBase
    {
        public override string CheckPoint
        {
            get
            {
                return "IsMultiple";
            }
        }

        public override bool Check(IDeviceObject deviceObject, ISDOData sdo, IValidationResult result)
        {
            // A null SDO passes, as does a list of zero or one values; two or more values add the
            // warning and return false.
            if(sdo == null)
            {
                return true;
            }

            if(sdo.ValueList.Count > 1)
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_MSG_SDO_MULTIPLE, sdo.SDOName, sdo.Index, sdo.SubIndex);
                // Unlike IsSDOMissing, the severity here does not depend on the SDO or its
                // configuration.
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Warning, message, deviceObject.MetaObject.ObjectGuid, Constants.COE_EDITOR_INDEX);
                return false;
            }

            return true;
        }
    }
}
