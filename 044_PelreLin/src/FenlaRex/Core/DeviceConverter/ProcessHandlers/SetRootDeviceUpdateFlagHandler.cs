/*
 * Decides how the root device is to be handled once its update exists. GetMatch requires the
 * current update to be the root update by ObjectGuid, and Check requires the current node to be
 * the root node. Execute marks the update DeviceExist and SameDeviceBuGuid, then sets
 * ConvertDevice, KeepOldDevice or None on the root update.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Config;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateCommon;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ProcessHandlers
{
  [TypeGuid("{4A33B861-1A8D-418F-9311-FFFC85FFD88C}")]
  public class SetRootDeviceUpdateFlagHandler : IDeviceUpdateFlagHandler, IDeviceUpdateRequestHandler, IDeviceUpdateHandler<IDeviceUpdateRequestParameter>
  {
    #region Methods

    public DeviceUpdateRequestMatchCode GetMatch(IDeviceUpdateRequestParameter param)
    {
      if (param == null)
        return DeviceUpdateRequestMatchCode.Unknown;

      if (param.RootDeviceUpdate == null)
        return DeviceUpdateRequestMatchCode.Unknown;

      if (param.CurrentDeviceUpdate == null)
        return DeviceUpdateRequestMatchCode.Unknown;

      if (!param.RootDeviceUpdate.ObjectGuid.Equals(param.CurrentDeviceUpdate.ObjectGuid))
        return DeviceUpdateRequestMatchCode.Unknown;

      return DeviceUpdateRequestMatchCode.Common;
    }

    public bool Check(IDeviceUpdateRequestParameter param)
    {
      if (param == null)
        throw new ArgumentNullException("param");

      return param.CurrentNode.ObjectGuid.Equals(param.RootNode.ObjectGuid);
    }
    public bool Execute(IDeviceUpdateRequestParameter param)
    {
      if (param == null)
        throw new ArgumentNullException("param");

      var setFlags = this.GetSetFlags(param.CurrentDeviceUpdate, param.CommonServiceProvider.DeviceTypeHelperInstance);
      param.RootDeviceUpdate.SetUpdateFlags(setFlags);

      return true;
    }

    #endregion

    #region Private Methods

    private DeviceUpdateFlags GetSetFlags(IDeviceUpdate deviceUpdate, IDeviceTypeHelper deviceTypeHelper)
    {
      // These flags are set on the current update as a side effect, before the decision below is
      // made.
      deviceUpdate.SetUpdateFlags(DeviceUpdateFlags.DeviceExist | DeviceUpdateFlags.SameDeviceBuGuid);
      // The cases are checked in order. If the devices differ even under the loose comparison, the
      // result is ConvertDevice. If they are equal under the strict comparison, the result is
      // None. Example: loose comparison equal, strict comparison different, empty
      // TargetCompatibleVersion gives KeepOldDevice.
      if (!deviceTypeHelper.IsSameDevice(deviceUpdate.OldDeviceId, deviceUpdate.NewDeviceId))
        return DeviceUpdateFlags.ConvertDevice;

      if (deviceTypeHelper.IsSameDevice(deviceUpdate.OldDeviceId, deviceUpdate.NewDeviceId, true))
        return DeviceUpdateFlags.None;

      if (string.IsNullOrEmpty(deviceUpdate.TargetCompatibleVersion))
        return DeviceUpdateFlags.KeepOldDevice;

      // With a target version present, the old device is kept only if its version passes the
      // compatibility filter; otherwise it is converted.
      return CompatibleVersionMatch(deviceUpdate.TargetCompatibleVersion, deviceUpdate.OldDeviceId.Version) ? DeviceUpdateFlags.KeepOldDevice : DeviceUpdateFlags.ConvertDevice;
    }

    private bool CompatibleVersionMatch(string targetCompatibleVersion, string version)
    {
      // A new filter is built from the target string on every call.
      var tester = new CommonUtilities.CompatibleVersionFilter(targetCompatibleVersion);
      return tester.Match(version);
    }

    #endregion
  }
}
