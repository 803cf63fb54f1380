/*
 * Groups logical channels under a function type and a string identifier. ChannelId gives the order
 * of creation within that type. A logical function can load its configuration, set its enable
 * flag, list the physical channels valid for it and raise a binding-change notification.
 */
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface ILogicalFunction : ILogicalFunctionBase
    {
        IDeviceObjectInfo DeviceObjectInfo { get; }

        string FunctionIdentifier { get; }

        LogicalFunctionType FunctionType { get; }

        IList<ILogicalChannel> LogicalChannels { get; }

        /// <summary>
        /// order of creation in the single logical function type
        /// </summary>
        int ChannelId { get; }

        int GetValidPosition(int? defaultPosition);

        void OnChanged(bool newValue, bool oriValue);

        IList<IPhysicalChannel> GetValidPhysicalChannels();

        void SetEnableFlag(bool start);

        bool LoadConfiguration();

        void NotifyBindingChangeEvent();
    }
}
