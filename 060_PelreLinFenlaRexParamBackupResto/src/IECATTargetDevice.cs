/*
 * Extends a target device with a read-only EtherCAT vendor ID and product code, plus a settable
 * password, compatibility mode and ignore flags.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  internal interface IECATTargetDevice : ITargetDevice
  {
    string VendorId { get; }

    string ProductCode { get; }

    string Password { get; set; }

    CompatibilityCheckMode CompatibilityCheckMode { get; set; }

    CompatibilitySetting CompatibilitySetting { get; set; }

  }
}
