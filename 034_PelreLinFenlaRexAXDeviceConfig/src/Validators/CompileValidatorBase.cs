/*
 * Default compile validator: GetMatch reports Unknown for any device identification and
 * ValidateAfterCompile passes every device. A derived class therefore has to override both to
 * claim and check a device type.
 */
using PelreLin.FenlaRex.Core.Interface;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;


namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{

    /// <summary>
    /// Validating device after compile
    /// </summary>
    [TypeGuid("{0DBD486F-9C78-4638-B939-33C7169C8768}")]
    public class CompileValidatorBase : ICompileValidator
    {
        public virtual MatchCode GetMatch(IDeviceIdentification id)
        {
            return MatchCode.Unknown;
        }

        public virtual bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            return true;
        }
    }
}
