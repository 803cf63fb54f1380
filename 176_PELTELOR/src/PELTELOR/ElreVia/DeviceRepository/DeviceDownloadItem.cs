using System;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtIntegration;


namespace PELTELOR.ElreVia.DeviceRepository
{
  /// <summary>
  /// Device download and installation item.
  /// </summary>
  public class DeviceDownloadItem
  {
    /// <summary>
    /// The download url for FDT devices.
    /// </summary>
    public IDevicesDownloadInfo[] DownloadInfo
    {
      get
      {
        // This is computed on every access and never cached. Each read calls GetDownloadUrls
        // again.
        return DeviceDownloadUrlProvider.GetDownloadUrls(this.DeviceIdentification, this.DeviceInfo);
      }
    }

    /// <summary>
    /// The device information.
    /// </summary>
    public IDeviceInfo DeviceInfo
    {
      get;
      private set;
    }

    /// <summary>
    /// The device identification.
    /// </summary>
    public IDeviceIdentification DeviceIdentification
    {
      get;
      private set;
    }

    /// <summary>
    /// The download state of the device.
    /// </summary>
    private DevicesDownloadState _downloadState;
    /// <summary>
    /// The download state of the device.
    /// </summary>
    public DevicesDownloadState DownloadState
    {
      get
      {
        return _downloadState;
      }
      set
      {
        // Assigning the current value again raises no event.
        if (value != _downloadState)
        {
          _downloadState = value;
          this.OnDownloadStateChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Occurs when the download state has changed.
    /// </summary>
    public event EventHandler DownloadStateChanged;

    /// <summary>
    /// Raises the <see cref="DownloadStateChanged"/> event.
    /// </summary>
    /// <param name="e">The event arguments.</param>
    protected virtual void OnDownloadStateChanged(EventArgs e)
    {
      if (this.DownloadStateChanged != null)
      {
        this.DownloadStateChanged(this, e);
      }
    }

    /// <summary>
    /// The standard constructor.
    /// </summary>
    public DeviceDownloadItem()
    {}

    /// <summary>
    /// Constructor containing device information and identification.
    /// </summary>
    /// <param name="devId">Device identification information.</param>
    /// <param name="devInfo">Device information.</param>
    public DeviceDownloadItem(IDeviceIdentification devId, IDeviceInfo devInfo)
    {
      this.DeviceInfo           = devInfo;
      this.DeviceIdentification = devId;
    }

    /// <summary>
    /// <see cref="Equals"/>
    /// </summary>
    public override bool Equals(object obj)
    {
      DeviceDownloadItem other = obj as DeviceDownloadItem;
      if (other == null)
      {
        return false;
      }

      // Items are equal when name, version and vendor match, ignoring case. No other members of
      // DeviceInfo or DeviceIdentification are compared.
      return (string.Equals(this.DeviceInfo.Name, other.DeviceInfo.Name,             StringComparison.OrdinalIgnoreCase)
           && string.Equals(this.DeviceIdentification.Version, other.DeviceIdentification.Version, StringComparison.OrdinalIgnoreCase)
           && string.Equals(this.DeviceInfo.Vendor, other.DeviceInfo.Vendor,             StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// <see cref="GetHashCode"/>
    /// </summary>
    public override int GetHashCode()
    {
      return StringComparer.OrdinalIgnoreCase.GetHashCode(this.ToString());
    }

    /// <summary>
    /// <see cref="ToString"/>
    /// </summary>
    public override string ToString()
    {
      // Produces "Name, Version (Vendor)", for example "X, 1.0 (Y)". Column 0 of the tree shows
      // this text.
      return String.Format("{0}, {1} ({2})", this.DeviceInfo.Name, this.DeviceIdentification.Version, this.DeviceInfo.Vendor);
    }
  }
}
