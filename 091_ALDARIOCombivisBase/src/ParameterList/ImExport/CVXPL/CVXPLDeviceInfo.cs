/*
 * Describes which device configuration and which operator configuration one device reference uses,
 * for display. A config ID of zero or below counts as absent. The display methods show "---" for
 * it, and ToString leaves it out, joining the type names of the present configs with " + ".
 */
namespace ALDARIO.Combivis.Base.ParameterList.ImExport.CVXPL
{
    using ALDARIO.Combivis.ParameterModel.Utilities;

    public class CVXPLDeviceInfo
    {
        public CVXPLDeviceInfo(int cfgIdDevice, int cfgIdOperator, ushort devRef)
        {
            DeviceConfigID = cfgIdDevice;
            OperatorConfigID = cfgIdOperator;
            DeviceReference = devRef;
        }

        public int DeviceConfigID { get; set; }

        public string GetDeviceConfigIDDisplay()
        {
            if (DeviceConfigID > 0)
            {
                // For example, DeviceConfigID 5 gives "5:" followed by the type name
                // GetDeviceInfo(5) reports.
                return DeviceConfigID + ":" + ParameterModelUtilities.GetDeviceInfo(DeviceConfigID).TypeName;
            }
            return "---";
        }

        public int OperatorConfigID { get; set; }

        public string GetOperatorConfigIDDisplay()
        {
            if (OperatorConfigID > 0)
            {
                return OperatorConfigID + ":" + ParameterModelUtilities.GetDeviceInfo(OperatorConfigID).TypeName;
            }
            return "---";
        }

        public ushort DeviceReference { get; set; }

        public override string ToString()
        {
            var d = string.Empty;
            if (DeviceConfigID > 0)
            {
                d = ParameterModelUtilities.GetDeviceInfo(DeviceConfigID).TypeName;
                if (OperatorConfigID > 0)
                {
                    d += " + ";
                }
            }
            if (OperatorConfigID > 0)
            {
                d += ParameterModelUtilities.GetDeviceInfo(OperatorConfigID).TypeName;
            }

            // Device reference 3 with only an operator config gives "[3]: " plus that operator's
            // type name. With neither config it gives just "[3]: ".
            return string.Format("[{0}]: {1}", DeviceReference, d);
        }
    }
}
