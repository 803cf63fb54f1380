/*
 * Walks the project tree below the request's root node, depth first, and builds a device update
 * for each child node. For each child, every handler from the factory that matches and passes
 * Check is run. Each resulting update is linked under its parent, added to the flat
 * DeviceUpdateList, and then used as the parent for that node's own children. The request
 * parameter is shared mutable state: handlers read CurrentNode and ParentDeviceUpdate and report
 * back through CurrentDeviceUpdate. A child for which no handler sets an update is skipped
 * together with its whole subtree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Config;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Objects;
using PelreLin.FenlaRex.DiaDeviceCommon.AXDevice.CommonCommand;
using PelreLin.FenlaRex.DiaDeviceCommon.AXDevice.ConnectSlot.Interface.Command;
using PelreLin.FenlaRex.DIASys.Node.Interface;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateCommon;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ProcessHandlers
{
  [TypeGuid("{05D36BE9-B2F3-4D51-99D3-365A9CBDEE53}")]
  public class CreateSubDeviceUpdateHandler : IDeviceUpdateTaskHandler, IDeviceUpdateRequestHandler, IDeviceUpdateHandler<IDeviceUpdateRequestParameter>
  {
    private IDeviceUpdateHandlerFactory<IDeviceUpdateRequestParameter> _handlerFactory;

    /// <summary>
    /// The factory is created on first use and then reused. It is built over
    /// ICreateDeviceUpdateHandler, and subclasses can override this property to supply another
    /// factory.
    /// </summary>
    protected virtual IDeviceUpdateHandlerFactory<IDeviceUpdateRequestParameter> HandlerFactory
    {
      get
      {
        return _handlerFactory ?? (_handlerFactory = new DeviceUpdateHandlerFactory<IDeviceUpdateRequestParameter, ICreateDeviceUpdateHandler>());
      }
    }

    #region Methods
    public DeviceUpdateRequestMatchCode GetMatch(IDeviceUpdateRequestParameter param)
    {
      if (param == null)
        throw new ArgumentNullException("param");

      // Matches only when a root update exists, because Execute hangs every created update beneath
      // it.
      if (param.RootDeviceUpdate != null)
        return DeviceUpdateRequestMatchCode.Common;

      return DeviceUpdateRequestMatchCode.Unknown;
    }

    public bool Check(IDeviceUpdateRequestParameter param)
    {
      return true;
    }

    /// <summary>
    /// The root update is passed both as root and as the first parent, so the top-level children
    /// attach directly to it. Execute always returns true once the walk finishes.
    /// </summary>
    public bool Execute(IDeviceUpdateRequestParameter param)
    {
      if (param == null)
        throw new ArgumentNullException("param");

      // start Process
      this.AddSubDevices(param.RootDeviceUpdate, param.RootDeviceUpdate, param.RootNode, param);
      return true;
    }

    #endregion

    #region Protected Methods

    protected virtual IEnumerable<IDeviceUpdateHandler<IDeviceUpdateRequestParameter>> GetHandlers(IDeviceUpdateRequestParameter requestParameter)
    {
      return this.HandlerFactory.GetHandlers(requestParameter);
    }

    #endregion

    #region Private Methods

    private void AddSubDevices(IDeviceUpdate rootDeviceUpdate, IDeviceUpdate parentDeviceUpdate, IPSNode parentNode, IDeviceUpdateRequestParameter param)
    {
      // This runs on every call, including each recursive call, so the list is null again before
      // each level's children are visited.
      param.DeviceIdentificationList = null;

      foreach (var node in param.CommonServiceProvider.ProjectStructureHelperInstance.GetSortedChildren(parentNode))
      {
        param.CurrentNode = node;
        // These fields are reset for every child because the recursive call below overwrites them.
        // Without this reset, a sibling would inherit the previous subtree's last node and update.
        param.CurrentDeviceUpdate = null;
        param.ParentDeviceUpdate = parentDeviceUpdate;

        foreach (var handler in GetHandlers(param))
        {
          // All matching handlers run in the order the factory returns them, so a later handler
          // sees the CurrentDeviceUpdate set by an earlier one.
          if (!handler.GetMatch(param).Equals(DeviceUpdateRequestMatchCode.Unknown) && handler.Check(param))
            handler.Execute(param);
        }
        if (param.CurrentDeviceUpdate != null)
        {
          // FirstOrDefault finds the earliest collected update with the same old device, and only
          // that one accumulates the count. Example: three nodes of one old type. The first is set
          // to 1, the second raises the first to 2, and the third raises it to 3. The second and
          // third keep whatever count they already had.
          var deviceUpdate = param.DeviceUpdateList.FirstOrDefault(n => APEnvironment.DeviceTypeHelper.IsSameDevice(n.OldDeviceId, param.CurrentDeviceUpdate.OldDeviceId));
          if (deviceUpdate != null)
            deviceUpdate.SourceSameDevicesCount++;
          else
            param.CurrentDeviceUpdate.SourceSameDevicesCount = 1;

          parentDeviceUpdate.SubdeviceUpdateList.Add(param.CurrentDeviceUpdate);
          // The update is added before recursing, so descendants searching the list can already
          // find it.
          param.DeviceUpdateList.Add(param.CurrentDeviceUpdate);

          AddSubDevices(rootDeviceUpdate, param.CurrentDeviceUpdate, param.CurrentNode, param);
        }
      }
    }

    #endregion
  }
}
