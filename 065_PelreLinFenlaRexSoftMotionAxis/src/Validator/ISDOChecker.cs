/*
 * Extends IChecker with a match test on drive and axis objects and a check of one SDO entry
 * against a given check case.
 */
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    public interface ISDOChecker:IChecker
    {
        MatchCode GetMatch(IDeviceObject driveObject, IDeviceObject axisObject);
        bool Check(IDeviceObject deviceObject, ISDOData sdo, ICheckPoint checkCase, IValidationResult result);
    }
}
