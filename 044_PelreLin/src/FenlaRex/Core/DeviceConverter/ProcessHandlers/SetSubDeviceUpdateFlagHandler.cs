/*
 * Sets flags on every update other than the root update, after it has been created. GetMatch
 * returns Extra whenever a root update exists, and Check excludes the root update itself. The
 * flags depend on several conditions: whether the node is hidden, whether a device object lacks a
 * new id, the parent's RefreshDevice flag, and whether the old device is a module of the root
 * device. Same-device handling runs last and either keeps the old device or clears DeviceExist and
 * KeepOldDevice.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Config;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateCommon;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Objects;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ProcessHandlers
{
  [TypeGuid("{D4C86CFE-60F6-4C81-B268-2754BD12BA34}")]
  public class SetSubDeviceUpdateFlagHandler : ICreateDeviceUpdateHandler, IDeviceUpdateRequestHandler, IDeviceUpdateHandler<IDeviceUpdateRequestParameter>
  {
    public DeviceUpdateRequestMatchCode GetMatch(IDeviceUpdateRequestParameter param)
    {
      if (param?.RootDeviceUpdate != null)
        return DeviceUpdateRequestMatchCode.Extra;

      return DeviceUpdateRequestMatchCode.Unknown;
    }
    public bool Check(IDeviceUpdateRequestParameter param)
    {
      // This dereferences RootDeviceUpdate, relying on GetMatch having already confirmed that it
      // is not null.
      if (param?.CurrentDeviceUpdate != null)
        return !param.CurrentDeviceUpdate.ObjectGuid.Equals(param.RootDeviceUpdate.ObjectGuid);
      return false;
    }
    public bool Execute(IDeviceUpdateRequestParameter param)
    {
      if (param?.CurrentDeviceUpdate == null)
        return false;

      SetFlags(param);
      return true;
    }

    private void SetFlags(IDeviceUpdateRequestParameter param)
    {
      // DeviceExist is set first because SetSameDeviceUpdateFlags may clear it later.
      param.CurrentDeviceUpdate.SetUpdateFlags(DeviceUpdateFlags.DeviceExist);

      if (param.CommonServiceProvider.DeviceConverter.IsHiddenNode(param.CurrentNode))
        param.CurrentDeviceUpdate.SetUpdateFlags(DeviceUpdateFlags.IsHidden);

      // A device object with no new id is refreshed unless some ancestor is flagged both
      // ConvertDevice and HasEnsureDeviceConfigHandling.
      if (param.CurrentDeviceUpdate.IsDeviceObject && param.CurrentDeviceUpdate.NewDeviceId == null && !ParentModuleCanBeConverted(param.ParentDeviceUpdate))
        param.CurrentDeviceUpdate.SetUpdateFlags(DeviceUpdateFlags.RefreshDevice);

      // The parent's RefreshDevice flag passes down to the child unless the child is already
      // marked ConvertDevice.
      if (param.ParentDeviceUpdate.HasUpdateFlags(DeviceUpdateFlags.RefreshDevice) && !param.CurrentDeviceUpdate.HasUpdateFlags(DeviceUpdateFlags.ConvertDevice))
        param.CurrentDeviceUpdate.SetUpdateFlags(DeviceUpdateFlags.RefreshDevice);

      if (param.CurrentDeviceUpdate.OldDeviceId != null)
      {
        // HasEnsureDeviceConfigHandling set here is what ParentModuleCanBeConverted later looks
        // for on the ancestors of deeper children.
        if (param.CommonServiceProvider.IsRootDeviceModuleWithoutRepoCheck(param.RootDeviceUpdate.OldDeviceId, param.CurrentDeviceUpdate.OldDeviceId))
          param.CurrentDeviceUpdate.SetUpdateFlags(DeviceUpdateFlags.SameDeviceBuGuid | DeviceUpdateFlags.HasEnsureDeviceConfigHandling);

        this.SetSameDeviceUpdateFlags(param);
      }
    }
    private void SetSameDeviceUpdateFlags(IDeviceUpdateRequestParameter param)
    {
      // This applies only when the old and new ids match under the strict comparison. If the
      // config condition holds, the update keeps the old device. Otherwise DeviceExist and
      // KeepOldDevice are cleared, undoing the DeviceExist set at the start of SetFlags.
      if (param.CurrentDeviceUpdate.NewDeviceId != null &&
        param.CommonServiceProvider.DeviceTypeHelperInstance.IsSameDevice(param.CurrentDeviceUpdate.OldDeviceId, param.CurrentDeviceUpdate.NewDeviceId, true))
      {
        if (this.IsDeviceUpdateConfigHandler(param))
        {
          param.CurrentDeviceUpdate.SetUpdateFlags(DeviceUpdateFlags.KeepOldDevice | DeviceUpdateFlags.SameDeviceBuGuid);
          return;
        }

        param.CurrentDeviceUpdate.ClearUpdateFlags(DeviceUpdateFlags.DeviceExist | DeviceUpdateFlags.KeepOldDevice);
      }
    }
    private bool IsDeviceUpdateConfigHandler(IDeviceUpdateRequestParameter param)
    {
      IDiaDeviceProperty _;

      // RootDeviceUpdate must be master
      // Target device must exist config settings
      return param.RootDeviceUpdate.Category == DeviceCategory.Controller &&
        !param.CommonServiceProvider.DiaDeviceRepo.GetDeviceProperty(param.RootDeviceUpdate.OldDeviceId, out _) &&
        param.CommonServiceProvider.DiaDeviceRepo.GetDeviceProperty(param.ControllerId, out _);
    }

    private bool ParentModuleCanBeConverted(IDeviceUpdate parentDeviceUpdate)
    {
      // The walk climbs from the parent through ParentDeviceUpdate until it reaches null. A null
      // parent yields false immediately.
      for (var deviceUpdate = parentDeviceUpdate; deviceUpdate != null; deviceUpdate = deviceUpdate.ParentDeviceUpdate)
      {
        if (deviceUpdate.HasUpdateFlags(DeviceUpdateFlags.ConvertDevice) &&
          deviceUpdate.HasUpdateFlags(DeviceUpdateFlags.HasEnsureDeviceConfigHandling))
          return true;
      }
      return false;
    }
  }
}
