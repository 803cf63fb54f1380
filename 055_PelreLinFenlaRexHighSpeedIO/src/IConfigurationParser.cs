/*
 * Maps device-specific configuration onto the channel model. It names logical channels, functions
 * and physical channels, and resolves which physical channel id and group a logical channel id
 * maps to. It builds logical channels for a function, and the physical channel list for an
 * IHighSpeedIOConfig. Function identifiers are strings: TryParseLogicalFunctionIdentifier splits
 * one into a LogicalFunctionType, a logical channel id and an axis flag, and the same strings are
 * passed to GetMetaObject and GetLogicalFunctionClassType. CanEnable and FindPhysicalChannels
 * check a function or a logical channel against a physical channel list the caller supplies.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface IConfigurationParser
    {
        string GetDIOIdentifier();

        string GetAIOIdentifier();

        /// <summary>
        /// Get concrete logical function identifiers
        /// </summary>
        IList<string> GetLogicalFunctionIdentifier();

        bool GetLogicalChannelNameFormat(LogicalChannelType type, int logicalChanId, out string format);

        string GetLogicalChannelName(LogicalChannelType type, int logicalChanId);

        string GetLogicalFunctionName(LogicalFunctionType type, int logicalChanId, IList<ILogicalChannel> logicalChannelList);

        string GetDeviceDefaultName(LogicalFunctionType type, int channelId, IList<ILogicalChannel> logicalChannelList);

        string GetPhysicalChannelName(LogicalChannelType type, int logicChanId, IPhysicalChannel phyChan);

        IList<LogicalChannelType> GetComponentTypes(LogicalFunctionType type);

        IOType GetIOType(LogicalChannelType type);

        int GetPhysicalChannelId(LogicalChannelType type, int logicalChanId);

        int GetGroupId(LogicalChannelType type, int logicalChanId);

        IList<ILogicalChannel> CreateLogicalComponents(ILogicalFunction logicalFunction, IList<IPhysicalChannel> physicalChannels);

        IList<IPhysicalChannel> GetPhysicalChannels(IHighSpeedIOConfig hsioCfg);

        /// <summary>
        /// Being out parameters, all three values must be assigned before return, even when the
        /// bool result is false.
        /// </summary>
        bool TryParseLogicalFunctionIdentifier(string functionIdentifier, out LogicalFunctionType type, out int logicalChanId, out bool bAxis);

        /// <summary>
        /// bModify defaults to false, so callers that omit it pass false.
        /// </summary>
        IMetaObject GetMetaObject(string functionIdentifier, bool bModify = false); // default: added for 056 (reads)

        Type GetLogicalFunctionClassType(string functionIdentifier);

        Type GetEditorPageClassType(string pageIdentifier);

        bool CanEnable(ILogicalFunction logicalFunction, IList<IPhysicalChannel> physicalChannels);

        IList<IPhysicalChannel> FindPhysicalChannels(ILogicalChannel logicalChannel, IList<IPhysicalChannel> physicalChannels);

        IDeviceIdentification GetDeviceIdentification(LogicalFunctionType type);

        IDeviceIdentification GetParentDeviceIdentification(LogicalFunctionType type);

        IEnumerable<string> GetOnlineHelpUrls(string pageIdentifier);

        string GetParentIdentifier(LogicalFunctionType type);
    }
}
