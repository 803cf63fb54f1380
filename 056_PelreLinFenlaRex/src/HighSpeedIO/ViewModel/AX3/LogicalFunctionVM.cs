using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

using PelreLin.FenlaRex.Core;
using PelreLin.FenlaRex.Core.DiaException;
using PelreLin.FenlaRex.Core.Interface.Validator;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
  /// <summary>
  /// 數位 Logical Function的View Model。
  /// </summary>
  public class LogicalFunctionVM : ValidatableViewModelBase, ILogicalFunctionVM
  {
    /// <summary>
    /// The event messenger.
    /// </summary>
    protected IEventMessenger _eventMessenger;

    /// <summary>
    /// The hsio configure.
    /// </summary>
    protected IHighSpeedIOConfig _hsioConfig;


    /// <summary>
    /// Device implementation validation targets.
    /// </summary>
    private IList<IValidationTarget> _validationTargets;


    private bool _isMouseOver;


    /// <summary>
    /// Internal used Guid for calling plugDevice
    /// </summary>
    protected readonly Guid _builtInIoGuid;


    private bool _disposed;

    /// <summary>
    /// 取得數位邏輯功能模組。
    /// </summary>
    public ILogicalFunction Model { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="LogicalFunctionVM" /> class.
    /// </summary>
    /// <param name="model">數位邏輯功能模型.</param>
    /// <param name="hsioConfig">HSIO組態</param>
    /// <param name="builtInIOGuid">Guid of built in IO for calling PlugDevice, please reference <see cref="ProjectTreeService.IsBuiltInIoExist(System.Guid)" /></param>
    internal LogicalFunctionVM(ILogicalFunction model, IHighSpeedIOConfig hsioConfig, Guid builtInIOGuid)
    {
      Model = model;
      _builtInIoGuid = builtInIOGuid;
      _hsioConfig = hsioConfig;
      _eventMessenger = hsioConfig.EventMessenger;

      // This registration must be undone in Dispose, or the messenger keeps calling this instance.
      _eventMessenger.Register<ILogicalFunction>(this, _eventMessenger.LogicalFunctionBindingChanged, BindingChangedHandler);

      // Validates once at construction so that a function loaded as enabled shows its errors right
      // away.
      ValidateProperty(nameof(Enabled), model.Enabled);
    }

    #region Property
    /// <summary>
    /// Gets the visible name.
    /// </summary>
    /// <value>
    /// The visible name.
    /// </value>
    public string VisibleName
    {
      get { return Model.VisibleName; }
    }

    /// <summary>
    /// Gets the device default name.
    /// </summary>
    /// <value>
    /// The device default name.
    /// </value>
    public string DeviceDefaultName
    {
      get
      {
        return Model.DeviceDefaultName;
      }
    }

    /// <summary>
    /// 是否可見的 Logical Function
    /// </summary>
    public virtual bool IsVisible
    {
      get { return true; }
    }


    /// <summary>
    /// 是否 Enable 功能模組
    /// </summary>
    public virtual bool Enabled
    {
      get { return Model.Enabled; }
      set
      {
        SetEnabled(value);
        ValidateProperty(nameof(Enabled), Model.Enabled);
      }
    }


    /// <summary>
    /// 驗證屬性"相關驗證"
    /// </summary>
    /// <param name="value">啟用/停用是否</param>
    /// <returns>驗證錯誤訊息</returns>
    [PropertyValidate("Enabled")]
    public string ValidateEnabled(bool value)
    {
      // A disabled function uses no channels or device, so it never reports an error.
      if (!value)
      {
        return string.Empty;
      }
      else
      {
        string result;

        // Checks run in order and the first failing message is returned, so shared-channel errors
        // hide device setting errors.
        if (!ValidateMultipleUsage(out result))
        {
          return result;
        }

        if (!ValidateDeviceObjectConfigration(out result))
        {
          return result;
        }

        return string.Empty;
      }
    }

    /// <summary>
    /// 驗證同一個實體通道同時被多個邏輯功能使用
    /// </summary>
    /// <param name="errMsg">驗證錯誤訊息</param>
    /// <returns>是否發生錯誤</returns>
    protected virtual bool ValidateMultipleUsage(out string errMsg)
    {
      errMsg = string.Empty;

      // A physical channel is flagged only when its owners have more than one distinct Type.
      // Owners of types A and B are flagged; two owners of type A are not.
      var repeatedChannels = _hsioConfig.PhysicalChannels
        .Select(p => p)
        .Where(p => p.Owner.Select(i => i.Type)
          .Distinct().Count() > 1);

      foreach (var physicalChannel in repeatedChannels)
      {
        foreach (var logicalChannel in Model.LogicalChannels)
        {
          if (physicalChannel.Owner.Contains(logicalChannel))
          {
            var logicalFuncVisibleNames = _hsioConfig.LogicalFunctionList
              .Where(func => func.LogicalChannels.Any(channel => physicalChannel.Owner.Contains(channel)))
              .Select(i => i.VisibleName)
              .Aggregate((a, b) => a + ", " + b);

            errMsg = string.Format(Resources.ERROR_MSG_HSIO_PHYSICAL_CHANNEL_OCCUPIED_BY_MULTI_FUNC,
              physicalChannel.GetDisplayName(), logicalFuncVisibleNames);

            // Returns false when a conflict is found, with errMsg listing every function that uses
            // the shared channel.
            return false;
          }
        }
      }

      return true;
    }

    /// <summary>
    /// 驗證需要DeviceObject的參數是正確
    /// </summary>
    /// <param name="errMsg">驗證錯誤訊息</param>
    /// <returns>是否發生錯誤</returns>
    protected virtual bool ValidateDeviceObjectConfigration(out string errMsg)
    {
      errMsg = string.Empty;

      var deviceObject = GetDeviceObject();

      // 當device object 為 null 時, 不驗證.
      if (ValidationTargets == null || deviceObject == null)
      {
        return true;
      }

      foreach (var validationTarget in ValidationTargets)
      {
        var validator = APEnvironment.ParameterValidatorCreator.Create(validationTarget);

        // Targets with no validator are skipped. The first validator that fails decides the
        // message.
        if (validator != null)
        {
          if (!validator.Validate(deviceObject, out errMsg))
          {
            return false;
          }
        }
      }

      return true;
    }


    /// <summary>
    /// 透過Guid加上Project Handle取得DeviceObject。
    /// </summary>
    /// <returns></returns>
    protected IDeviceObject GetDeviceObject()
    {
      // Throws InvalidCastException if the config does not implement IDeviceObjectProvider.
      return ((IDeviceObjectProvider)_hsioConfig)
        .GetDeviceObjectToRead(Model.FunctionIdentifier, false);
    }


    /// <summary>
    /// 依據 enable 變數值設置數位邏輯模組啟動狀態。
    /// </summary>
    /// <param name="value">是否啟用</param>
    public void SetEnabled(bool value)
    {
      if (Model.Enabled == value)
      {
        return;
      }

      Cursor.Current = Cursors.WaitCursor;

      // The enable flag stays set while the change runs and must be cleared on every exit path,
      // including a veto from OnChanging.
      Model.SetEnableFlag(true);

      // OnChanging can veto the change, for example during project compare or when the device
      // cannot be plugged. Model.Enabled is then left unchanged.
      if (!OnChanging(value))
      {
        Model.SetEnableFlag(false);
        Cursor.Current = Cursors.Default;
        return;
      }

      // Model.Enabled must be set before LoadConfiguration and OnChanged, because both act on the
      // new state.
      Model.Enabled = value;

      if (value)
      {
        Model.LoadConfiguration();
      }

      RaisePropertyChanged("SetEnabled");

      // When disabling, OnChanged removes the device only after the Changed event is sent, so
      // listeners still see the device.
      OnChanged(value);

      Model.SetEnableFlag(false);

      Cursor.Current = Cursors.Default;
    }


    /// <summary>
    /// Gets the device implementation validation targets.
    /// </summary>
    protected IList<IValidationTarget> ValidationTargets
    {
      get
      {
        // Stays null when the meta object or device object is missing, so the lookup is tried
        // again on the next access.
        if (_validationTargets == null)
        {
          var metaObject = _hsioConfig.ConfigParser.GetMetaObject(this.Model.FunctionIdentifier);
          if (metaObject != null)
          {
            var deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(metaObject.ObjectGuid, metaObject.ProjectHandle);
            if (deviceObject != null)
            {
              dynamic parameter = new { ChannelId = this.Model.ChannelId };
              EditorConfigData.Instance.GetValidationTargets(deviceObject, parameter, out _validationTargets);
            }
          }
        }

        return _validationTargets;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the instance contains the mouse.
    /// </summary>
    public bool IsMouseOver
    {
      get
      {
        return _isMouseOver;
      }

      set
      {
        // Module disable 不能套用, 以免影響 Module enable 邏輯
        if (!Enabled)
        {
          return;
        }

        Set(ref _isMouseOver, value);
        // One event is sent for each logical channel, so that each bound physical channel can show
        // the hover.
        foreach (var channel in Model.LogicalChannels)
        {
          _eventMessenger.Send(new LogicalFunctionMouseOverEventArgs(channel, value),
            _eventMessenger.LogicalFunctionMouseOverChanged);
        }
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance can enable.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance can enable; otherwise, <c>false</c>.
    /// </value>
    public bool CanEnable
    {
      get
      {
        return Model.CanEnable;
      }
    }

    /// <summary>
    /// Gets a value indicating whether is PinSelect icon visible.
    /// </summary>
    public virtual bool IsPinSelectIconVisible
    {
      get
      {
        return false;
      }
    }
    #endregion

    /// <summary>
    /// Called when [changing].
    /// </summary>
    /// <param name="value">if set to <c>true</c> [value].</param>
    /// <returns></returns>
    protected virtual bool OnChanging(bool value)
    {
      // Check is DranoVel available for changing data
      if (ProjectTreeService.Instance.InProjectCompare())
      {
        APEnvironment.Engine.MessageService.Error(Resources.ERROR_MSG_CANNOT_MODIFY_IN_PROJECT_COMPARE);
        return false;
      }

      var functionEnabledEventArgs = new FunctionEnabledEventArgs(Model, value);
      if (value)
      {
        // Clears the cached targets so that ValidationTargets reads them again from the device
        // plugged below.
        _validationTargets = null;
        try
        {
          AddDevice(Model);
        }
        catch (DeviceNotRegisteredException)
        {
          // The failure was already reported in AddDevice, so returning false just cancels
          // enabling.
          return false;
        }
        catch (DeviceObjectNotExistException)
        {
          return false;
        }
      }

      // The Changing event is sent for both directions, and on enable only after the device has
      // been added.
      _eventMessenger.Send(functionEnabledEventArgs, _eventMessenger.LogicalFunctionEnabledChanging);

      return true;
    }

    /// <summary>
    /// Adds the device.
    /// </summary>
    /// <param name="logicalFunc">The logical function.</param>
    protected virtual void AddDevice(ILogicalFunction logicalFunc)
    {
      if (logicalFunc == null)
      {
        return;
      }

      // 每個功能模組都須先具有裝置ID
      var deviceId = logicalFunc.DeviceObjectInfo?.TargetDevice;
      if (deviceId == null)
      {
        return;
      }

      Guid deviceInstanceGuid = Guid.Empty;
      var parentDeviceIdentification = GetParentDeviceIdentification(logicalFunc);
      if (parentDeviceIdentification != null)
      {
        string name = logicalFunc.DeviceDefaultName;
        int position = logicalFunc.GetValidPosition(null);
        // GetValidPosition returns -1 when there is no valid position, and the channel id is then
        // used as the position.
        if (position == -1)
        {
          position = logicalFunc.ChannelId;
        }

        try
        {
          deviceInstanceGuid = ProjectTreeService
            .Instance.PlugDevice(deviceId, _builtInIoGuid, parentDeviceIdentification, position, name);
        }
        catch (DeviceNotRegisteredException)
        {
          string msg = string.Format(Resources.ERROR_MSG_DEVICE_ID_NOT_FOUND, deviceId.Type, deviceId.Id);
          APEnvironment.Engine.MessageService.Error(msg);
          // Rethrown after the message is shown so that OnChanging can cancel the enable.
          throw;
        }
        catch (DeviceObjectNotExistException e)
        {
          APEnvironment.Engine.MessageService.Error(e.Message);
          throw;
        }
      }

      // Without a parent device nothing is plugged, and the instance guid is set to Guid.Empty.
      if (logicalFunc.DeviceObjectInfo != null)
      {
        logicalFunc.DeviceObjectInfo.DeviceInstanceGuid = deviceInstanceGuid;
      }
    }

    /// <summary>
    /// Gets the parent device identification.
    /// </summary>
    /// <param name="logicalFunc">The logical function.</param>
    /// <returns>IDeviceIdentification.</returns>
    protected virtual IDeviceIdentification GetParentDeviceIdentification(ILogicalFunction logicalFunc)
    {
      if (logicalFunc == null)
      {
        return null;
      }

      var deviceObjectInfo = logicalFunc.DeviceObjectInfo;
      if (deviceObjectInfo == null)
      {
        return null;
      }

      // 裝置如果有設定父裝置(內部邏輯功能模組)，會預先設定
      var deviceInstanceIdentifier = deviceObjectInfo.ParentDevice;
      if (deviceInstanceIdentifier == null)
      {
        return null;
      }

      return deviceInstanceIdentifier;
    }

    /// <summary>
    /// Removes the device.
    /// </summary>
    /// <param name="logicalFunc">The logical function.</param>
    protected virtual void RemoveDevice(ILogicalFunction logicalFunc)
    {
      if (logicalFunc == null)
      {
        return;
      }

      var deviceObjectInfo = logicalFunc.DeviceObjectInfo;
      if (deviceObjectInfo == null)
      {
        return;
      }

      try
      {
        ((IDeviceObjectProvider)_hsioConfig)
          .Release(logicalFunc.FunctionIdentifier);

        ProjectTreeService.Instance.RemoveDevice(deviceObjectInfo);

        // Reset only after removal succeeds. On DeviceObjectNotExistException the message is
        // shown, the error is not rethrown and the guid keeps its value.
        logicalFunc.DeviceObjectInfo.DeviceInstanceGuid = Guid.Empty;
      }
      catch (DeviceObjectNotExistException ex)
      {
        APEnvironment.Engine.MessageService.Error(ex.Message);
      }
    }

    /// <summary>
    /// Called when [changed].
    /// </summary>
    /// <param name="value">if set to <c>true</c> [value].</param>
    protected virtual void OnChanged(bool value)
    {
      var functionEnabledEventArgs = new FunctionEnabledEventArgs(Model, value);
      _eventMessenger.Send(functionEnabledEventArgs, _eventMessenger.LogicalFunctionEnabledChanged);

      if (value == false)
      {
        RemoveDevice(Model);
      }
    }

    private void BindingChangedHandler(ILogicalFunction obj)
    {
      OnBindingChanged(obj);
    }

    /// <summary>
    /// Called when [binding changed].
    /// </summary>
    /// <param name="obj">The object.</param>
    protected virtual void OnBindingChanged(ILogicalFunction obj)
    {
      // Another function's binding change can create or clear a shared channel, so this function
      // is revalidated.
      ValidateProperty("Enabled", Model.Enabled);
      RaisePropertyChanged("Enabled");
      RaisePropertyChanged("CanEnable");
    }

    /// <summary>
    /// Dispose(bool disposing) executes in two distinct scenarios.
    /// If disposing equals true, the method has been called directly
    /// or indirectly by a user's code. Managed and unmanaged resources
    /// can be disposed.
    /// If disposing equals false, the method has been called by the
    /// runtime from inside the finalizer and you should not reference
    /// other objects. Only unmanaged resources can be disposed.
    /// </summary>
    /// <param name="disposing">if set to <c>true</c> [disposing].</param>
    protected virtual void Dispose(bool disposing)
    {
      // Repeated Dispose calls do nothing after the first one.
      if (_disposed)
      {
        return;
      }

      // The messenger is a managed object, so it is only touched when called from Dispose rather
      // than from a finalizer.
      if (disposing)
      {
        _eventMessenger.Unregister<ILogicalFunction>(this, _eventMessenger.LogicalFunctionBindingChanged);
      }

      _disposed = true;
    }

    /// <summary>
    /// Dispose()
    /// </summary>
    public void Dispose()
    {
      Dispose(true);  // 這裡傳進true
      GC.SuppressFinalize(this);
    }
  }
}
