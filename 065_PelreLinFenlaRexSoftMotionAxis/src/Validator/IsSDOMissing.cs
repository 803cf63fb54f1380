/*
 * Reports an SDO whose value list is empty as not set, using a severity looked up for the
 * "IsMissing" check point.
 */
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{CD5556B1-5AB2-4CCF-A542-CA64AACE40D9}")]
    internal class IsSDOMissing : CommonCheckerBase
    {
        public override string CheckPoint
        {
            get
            {
                return "IsMissing";
            }
        }

        public override bool Check(IDeviceObject deviceObject, ISDOData sdo, IValidationResult result)
        {
            // A null SDO passes; only an SDO that exists but holds no value is reported.
            if (sdo == null)
            {
                return true;
            }

            if (sdo.ValueList.Any())
            {
                return true;
            }

            var message = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_MSG_SDO_NOT_SET, sdo.SDOName, sdo.Index, sdo.SubIndex);
            // Severity is looked up from the SDO and this CheckPoint name, because this Check
            // signature receives no check case.
            var severity = ValidatorUtility.GetSeverity(sdo, CheckPoint);
            APEnvironment.ValidationHelper.AddMessage(result, severity, message, deviceObject.MetaObject.ObjectGuid, Constants.COE_EDITOR_INDEX);
            return false;
        }
    }
}
