using PelreLin.FenlaRex.Core.Interface.Archive;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.Core.Devices;

namespace PelreLin.FenlaRex.Core.ProjectArchive
{
    /// <summary>
    /// To store FuncCard Device data.
    /// </summary>
    [StorageVersion("1.4.0.0")]
    [TypeGuid("{7A10943C-F19B-401B-B603-05853198232A}")]
    internal class FuncCardDeviceArchive : FieldbusDeviceArchive, IFuncCardDeviceArchive
    {
        /// <summary>
        /// Convert to Device instance.
        /// </summary>
        /// <param name="deviceArchives">List of all device archive.</param>
        /// <param name="portArchives">List of all port archive.</param>
        /// <param name="bridgeArchives">List of all bridge archive.</param>
        /// <param name="fieldbusArchives">List of all fieldbus archive.</param>
        /// <returns>Instance of FunctionCard</returns>
        public override IDevice ConvertTo(List<IDeviceArchive> deviceArchives, List<IPortArchive> portArchives, List<IBridgeArchive> bridgeArchives, List<IFieldbusArchive> fieldbusArchives)
        {
            // A card is rebuilt as a FunctionCard from its own ports, bridges and fieldbuses; the
            // device archive list is not used.
            return ConvertTo< FunctionCard >(portArchives, bridgeArchives, fieldbusArchives);
        }
    }
}
