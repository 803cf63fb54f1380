/*
 * Decides whether a capture or compare channel can be switched on, resolves its position and
 * writes its pin selection. The constructor fixes the IO direction, logical channel type and
 * channel id that CanEnable uses to find physical channels in the shared high-speed IO
 * configuration. CanEnable filters those channels by direction, group and logical type and then
 * looks at whether they are occupied and who owns them. The static members need no instance and
 * can be called directly by callers that already hold a node or component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.HighSpeedIO;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3 {
    internal class CapCmpHelper {
        private readonly IHighSpeedIOConfig _highSpeedIOCfg;
        private readonly IOType _ioType;
        private readonly LogicalChannelType _logicalChanType;
        private readonly int _channelId;

        internal CapCmpHelper(IHighSpeedIOConfig hsioCfg,
                              IOType ioType,
                              LogicalChannelType logicalChanType, int channelId) {
            _highSpeedIOCfg = hsioCfg;
            _ioType = ioType;
            _logicalChanType = logicalChanType;
            _channelId = channelId;
        }

        /// <summary>
        /// Returns true right away when the caller reports the channel already enabled, so the
        /// channel search runs only when enabling is being asked for.
        /// </summary>
        public bool CanEnable(bool enabled) {
            if (enabled)
                return true;

            int groupId = _highSpeedIOCfg.ConfigParser.GetGroupId(_logicalChanType, _channelId);

            IEnumerable<IPhysicalChannel> physicalChannels = from physicalChannel in _highSpeedIOCfg.PhysicalChannels
                                                             where physicalChannel.ChannelType.Equals(_ioType)
                                                             && physicalChannel.GroupId.Equals(groupId)
                                                             && physicalChannel.IsValidType(_logicalChanType)
                                                             select physicalChannel;

            // A free channel in the group is enough; otherwise enabling is allowed only if an
            // occupied channel already has an owner of this same logical type. If no channel
            // matches the filter, both checks fail and the result is false.
            if (physicalChannels.Any(channel => !channel.IsOccupied))
                return true;
            else
                return physicalChannels.Any(channel => channel.Owner.Any(owner => owner.Type.Equals(_logicalChanType)));
        }

        /// <summary>
        /// Falls back to the channel id, so null with channel 3 gives 3, while a default of 5 gives
        /// 5.
        /// </summary>
        internal int GetFirstValidPosition(int? defaultPosition) {
            return defaultPosition == null ? _channelId : (int)defaultPosition;
        }

        public static bool FindDeviceNode(IPSNode parentPsNode,
                                          IDeviceIdentification deviceId, int channelId) {
            return Utilities.FindNodeByPosition(parentPsNode, deviceId, channelId);
        }

        internal static void SetPinSelection(IntComponent pinSelection, IChannel physicalChan, bool newValue, bool isCommitted) {
            if (pinSelection == null)
                return;

            // The selection is first reset to None, so a false newValue or a null channel leaves
            // it at None.
            pinSelection.SetValue((int)ControlLib.InputHWChannel.None, isCommitted);
            if (newValue && (physicalChan != null))
                pinSelection.SetValue(physicalChan.ChannelId, isCommitted);
        }
    }
}
