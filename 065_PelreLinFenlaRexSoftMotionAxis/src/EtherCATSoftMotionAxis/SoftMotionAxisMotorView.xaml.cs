using System;
using System.Windows;
using System.Windows.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis
{
  /// <summary>
  /// Interaction logic for SoftMotionAxisMotorView.xaml
  /// </summary>
  public partial class SoftMotionAxisMotorView : IReleaseObjectDiaView, IDiaView, IDisposable
  {
    /// <summary>
    /// Contains the last configuration
    /// </summary>
    private SoftMotionAxisMotorVM _softMotionAxisMotorVM;
    
    
    /// <summary>
    /// initializes the dialog.
    /// </summary>
    public SoftMotionAxisMotorView() 
    {
      InitializeComponent();
      
    }

    public void Initialize(IConnectorContext connectorContext)
    {
      // This page needs a page GUID, so only the internal overload can set it up.
      throw new NotSupportedException(); 
    }
    
    internal void Initialize(IConnectorContext connectorContext, string pageGuid)
    {
      // The view model becomes the DataContext. Until then it is null.
      _softMotionAxisMotorVM = new SoftMotionAxisMotorVM(connectorContext,pageGuid);
      DataContext = _softMotionAxisMotorVM;
    }

    /// <summary>
    /// need for the param changed event
    /// </summary>
    public void Reload(object sender, ParameterChangedEventArgs e)
    {
      // Reload calls made before Initialize are ignored because the view model is still null.
      _softMotionAxisMotorVM?.Reload(sender, e);
    }
    
    /// <summary>
    /// release
    /// </summary>
    public void ReleaseDeviceObjectAccess()
    {
      
    }

    /// <summary>
    /// handle the online status change event
    /// </summary>
    /// <param name="online"></param>
    public void SetOnlineStatus(bool online)
    {
      // Disabling the root grid locks motor selection and the encoder options together while
      // online. Going offline enables them again.
      SoftMotionAxisMotorSetting.IsEnabled = !online;
    }

   
    protected virtual void Dispose(bool disposing)
    {
      // A second call does nothing. The view model is disposed once and then dropped.
      if (_disposed) 
        return;
      
      if (disposing)
      {
        _softMotionAxisMotorVM?.Dispose();
        _softMotionAxisMotorVM = null;
      }
      _disposed = true;
    }

    private bool _disposed;

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    
  }
}
