using System.Collections.Generic;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Copy archieve interface for config editor
    /// </summary>
    [System.Obsolete("Keep for the version compatiblity for V1.0")]
    public interface IConfigCopyArchive
    {
        /// <summary>
        /// List of devices
        /// </summary>
        List<IDevice> Devices { get; set; }
    }
}
