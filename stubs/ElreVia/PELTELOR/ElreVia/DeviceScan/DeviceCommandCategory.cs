// Stand-in of the host (IDE core) type DeviceCommandCategory: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>The command category of the device scan: the "Devices" menu of the main window.</summary>
    [TypeGuid("{8DDBE3C7-2966-4A4A-8E3B-1A3F4C1E2A51}")]
    public class DeviceCommandCategory : ICommandCategory
    {
        internal static readonly Guid TypeGuid = new Guid("{8DDBE3C7-2966-4A4A-8E3B-1A3F4C1E2A51}");

        public string Text
        {
            get { return "Devices"; }
        }

        public string Description
        {
            get { return "Commands of the device scan"; }
        }
    }
}
