/*
 * Wraps one DeviceDownloadItem as a childless row of the device tree table, with a check flag that
 * starts set. GetValue builds the text of its three columns on each call: check image plus device
 * text, download state text, and download URLs. All edit and child operations either return empty
 * results or throw, so the row can only change through Checked or through the item's own state.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
  public class DevicesDownloadNode : ITreeTableNode
  {
    /// <summary>
    /// Both images are created once for the type and shared by every node; column 0 picks one by
    /// the check flag.
    /// </summary>
    private static readonly Image IMAGE_CHECKED   = System.Drawing.Bitmap.FromHicon(Strings.Checked.Handle);
    private static readonly Image IMAGE_UNCHECKED = System.Drawing.Bitmap.FromHicon(Strings.Unchecked.Handle);

    private ITreeTableModel _model;
    private DeviceDownloadItem _device;
    private bool _bChecked;

    public DevicesDownloadNode(ITreeTableModel model, DeviceDownloadItem device)
    {
      _model = model;
      _device = device;
      // Every new row starts checked, so each device added to the model counts for download until
      // the user clears its box.
      _bChecked = true;
    }

    public DeviceDownloadItem Device
    {
      get
      {
        return _device;
      }
    }

    public bool Checked
    {
      get
      {
        return _bChecked;
      }
      set
      {
        _bChecked = value;
      }
    }

    public int ChildCount
    {
      get { return 0; }
    }

    /// <summary>
    /// There are no children, so every index is out of range.
    /// </summary>
    public ITreeTableNode GetChild(int nIndex)
    {
      throw new ArgumentOutOfRangeException("nIndex");
    }

    public int GetIndex(ITreeTableNode node)
    {
      return -1;
    }

    public object GetValue(int nColumnIndex)
    {    
      switch (nColumnIndex)
      {
        case 0:
          // The cell pairs the check image with the item's ToString text, such as "Name, Version
          // (Vendor)".
          Image imgageFileName = this._bChecked ? IMAGE_CHECKED : IMAGE_UNCHECKED;
          return new IconLabelTreeTableViewCellData(imgageFileName, this._device.ToString());
        
        case 1:
          switch (this._device.DownloadState)
          {
            case DevicesDownloadState.Pending: 
              return Strings.DeviceDownloadStatePending;
            case DevicesDownloadState.Downloading: 
              return Strings.DeviceDownloadStateDownloading;
            case DevicesDownloadState.DownloadFinished: 
              return Strings.DeviceDownloadStateDownloadFinished;
            case DevicesDownloadState.DownloadError: 
              return Strings.DeviceDownloadStateDownloadError;
            case DevicesDownloadState.Installing: 
              return Strings.DeviceDownloadStateInstalling;
            case DevicesDownloadState.InstallationFinished: 
              return Strings.DeviceDownloadStateInstallationFinished;
            case DevicesDownloadState.InstallationError: 
              return Strings.DeviceDownloadStateInstallationError;
            case DevicesDownloadState.Canceled:
              return Strings.DeviceDownloadStateCanceled;
            // A state not listed here shows an empty cell instead of throwing.
            default:
              return String.Empty;
          }

        case 2:
          string urls = String.Empty;
          // DownloadInfo asks the URL provider again on every read. A null URL adds no text but
          // still gets a separator, so entries "a", null and "c" give "a\r\n\r\nc".
          for (int i=0; i < this._device.DownloadInfo.Length; ++i)
          {
            if (this._device.DownloadInfo[i].DownloadUrl != null)
            {
              urls += this._device.DownloadInfo[i].DownloadUrl;
            }
            if (i < this._device.DownloadInfo.Length-1)
            {
              urls += "\r\n";
            }
          }
          return urls;

        default:
          // Only columns 0 to 2 exist, matching the three columns the tree model defines.
          throw new ArgumentOutOfRangeException("nColumnIndex");
      }
    }

    public bool HasChildren
    {
      get { return false; }
    }

    public bool IsEditable(int nColumnIndex)
    {
      return false;
    }

    public ITreeTableNode Parent
    {
      get { return null; }
    }

    public void SetValue(int nColumnIndex, object value)
    {
      // Edits are refused for every column; IsEditable reports false to match.
      throw new InvalidOperationException("This node is read-only.");
    }

    public void SwapChildren(int nIndex1, int nIndex2)
    {
      throw new ArgumentOutOfRangeException("nIndex1");
    }
  }
}
