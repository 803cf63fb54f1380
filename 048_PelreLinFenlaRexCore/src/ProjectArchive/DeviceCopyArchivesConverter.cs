/*
 * Variant of the device archive converter that creates copy archive types for couplers, slaves and
 * NIO devices, while controllers and function cards keep the base converter's archives.
 */
using PelreLin.FenlaRex.Core.Interface.Archive;
using PelreLin.FenlaRex.Devices.Modules.NoPower;

namespace PelreLin.FenlaRex.Core.ProjectArchive
{
    public class DeviceCopyArchivesConverter : DeviceArchivesConverter
    {
        protected override ICouplerArchive CreateCouplerArchive()
        {
            return new CouplerCopyArchive();
        }

        protected override ISlaveArchive CreateSlaveArchive()
        {
            return new SlaveCopyArchive();
        }

        protected override INIODeviceArchive CreateNIOArchive()
        {
            return new NIODeviceCopyArchive();
        }
    }
}
