/*
 * Device event data extended with an UpdatedStage value, so one args type can report different
 * phases of a device update together with the project handle, object GUID and new and old
 * identifications.
 */
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Interface
{
    public class DeviceUpdateEventArgs: DeviceEventArgs2
    {
        public UpdatedStage Stage { get; private set; }
        public DeviceUpdateEventArgs(int nProjectHandle, Guid objectGuid, IDeviceIdentification devId, IDeviceIdentification devIdOld, UpdatedStage stage)
            : base(nProjectHandle, objectGuid, devId, devIdOld)
        {
            Stage = stage;
        }

        /// <summary>
        /// Copies the four base values from args and adds stage; a null args throws
        /// ArgumentNullException up front.
        /// </summary>
        public static DeviceUpdateEventArgs Create(DeviceEventArgs2 args, UpdatedStage stage)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            return new DeviceUpdateEventArgs(args.ProjectHandle, args.ObjectGuid, args.DeviceIdentification, args.DeviceIdentificationOld, stage);
        }
    }
}
