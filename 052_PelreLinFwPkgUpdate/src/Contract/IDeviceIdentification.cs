/*
 * Declares a settable device identity: numeric type, id, version and a required FW version string.
 */
using System;

namespace PelreLin.FwPkg.Update.Contract
{
    public interface IDeviceIdentification
    {
        int Type { get; set; }
        string Id { get; set; }
        string Version { get; set; }
        string RequiredFWVersion { get; set; }
    }
}
