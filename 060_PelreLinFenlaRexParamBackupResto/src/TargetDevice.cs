/*
 * Describes the devices chosen for backup or restore. TargetDevice gives each instance a new Guid
 * and starts it checked. ECATTargetDevice adds vendor and product identifiers and looks them up in
 * ConfigDataMatcher. From that lookup it builds a default .par file path in the configured backup
 * folder and reads the minimum supported version.
 */
using System;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class ECATTargetDevice : TargetDevice, IECATTargetDevice
    {
        public ECATTargetDevice(string vendorId, string productCode, string address) : base(address)
        {
            VendorId = vendorId;
            ProductCode = productCode;
            // Set last because the lookup needs VendorId and ProductCode. The path is computed
            // once, so a later change to the backup folder option does not update it.
            Path = GetDefaultPath();
        }

        protected string GetDefaultPath()
        {
            SlaveDevice slaveDevice;
            var isFind = ConfigDataMatcher.Instance.FindSlaveDevice(VendorId, ProductCode, out slaveDevice);

            if (isFind)
            {
                // Spaces and hyphens become underscores. Example: base type "AB 12-3" at address
                // "1001" gives file name "1001_AB_12_3.par".
                var module = slaveDevice.BaseType.Replace(' ', '_').Replace('-', '_');
                var fileName = $"{Address}_{module}.par";

                return System.IO.Path.Combine(OptionsHelper.ParameterBackupDefaultDirectory, fileName);
            }

            // No matching slave description means no default path; Path is then empty.
            return string.Empty;
        }

        public string VendorId { get; protected set; }
        public string ProductCode { get; protected set; }
        public string Password { get; set; }
        public CompatibilityCheckMode CompatibilityCheckMode { get; set; }
        public CompatibilitySetting CompatibilitySetting { get; set; }

        public string MinSupportVersion
        {
            get
            {
                SlaveDevice slaveDevice;
                var isFind = ConfigDataMatcher.Instance.FindSlaveDevice(VendorId, ProductCode, out slaveDevice);

                // The lookup runs again on every read and gives an empty string when no slave
                // description matches.
                return isFind ? slaveDevice.MinSupportVersion : string.Empty;
            }
        }
    }

    internal class TargetDevice : ITargetDevice
    {
        public Guid InstanceId { get; private set; } = Guid.NewGuid();

        public bool IsChecked { get; set; } = true;

        public TargetDevice(string address)
        {
            Address = address;
        }

        public string Path { get; set; }

        public string Address { get; set; }
    }
}
