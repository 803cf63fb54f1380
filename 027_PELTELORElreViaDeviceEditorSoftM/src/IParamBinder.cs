/*
 * Contract for objects that copy values between themselves and a device parameter set, in both
 * directions.
 */
using System.Windows.Forms;

using CT = PELTELOR.ElreVia;
using DO = PELTELOR.ElreVia.DeviceObject;
 
namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    interface IParamBinder
    {
        void readParamValue(DO.IParameterSet parSet);

        void writeParamValue(DO.IParameterSet parSet);

    }

}
