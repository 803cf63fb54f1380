/*
 * Backs the download dialog's tree view with a flat list of download rows under the sentinel and
 * three columns: device, status and URLs. AddNode subscribes to each item's DownloadStateChanged
 * so state changes redraw only that row, and Dispose removes those handlers again. SetCheck and
 * GetCheckedItems carry the user's choice of devices to the dialog.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.DeviceRepository
{
  /// <exclude/>
  class DevicesDownloadTreeModel : AbstractTreeTableModel, IDisposable
  {
    public DevicesDownloadTreeModel()
    {
      this.UnderlyingModel.AddColumn(Strings.Device, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
      this.UnderlyingModel.AddColumn(Strings.Status, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
      this.UnderlyingModel.AddColumn(Strings.DownloadUrls, HorizontalAlignment.Left, UrlsMultiLineTextTreeTableViewRenderer.UrlsMultilineString, MultiLineTextBoxTreeTableViewEditor.TextBox, false);
    }

    /// <exclude/>
    public void Dispose()
    {
      // Unsubscribing every row stops items that outlive the dialog from keeping this model
      // reachable through their event.
      for (int i = 0; i < this.UnderlyingModel.Sentinel.ChildCount; ++i)
      {
        DevicesDownloadNode node = this.UnderlyingModel.Sentinel.GetChild(i) as DevicesDownloadNode;
        if (node != null)
        {
          node.Device.DownloadStateChanged -= this.OnDownloadStateChanged;
        }
      }
    }

    internal void AddNode(DeviceDownloadItem item)
    {
      DevicesDownloadNode node = new DevicesDownloadNode(this, item);
      this.UnderlyingModel.AddRootNode(node);
      node.Device.DownloadStateChanged += this.OnDownloadStateChanged;
    }

    /// <summary>
    /// Finds the row whose item raised the event by linear search and signals a change for that row
    /// only, at its index under the sentinel.
    /// </summary>
    private void OnDownloadStateChanged(object sender, EventArgs e)
    {
      for (int i = 0; i < this.UnderlyingModel.Sentinel.ChildCount; ++i)
      {
        DevicesDownloadNode node = this.UnderlyingModel.Sentinel.GetChild(i) as DevicesDownloadNode;
        if (node.Device == sender)
        {
          this.RaiseChanged(new TreeTableModelEventArgs(this.Sentinel, i, node));
          break;
        }
      }
    }

    internal void SetCheck(ITreeTableNode node, bool bCheck)
    {
      if (node == null)
      {
        return;
      }

      // Nodes of any other type are ignored, and so is null above.
      if ((node is DevicesDownloadNode))
      {
        DevicesDownloadNode checkNode = (DevicesDownloadNode)node;
        checkNode.Checked = bCheck;

        this.RaiseChanged(new TreeTableModelEventArgs(this.Sentinel, this.Sentinel.GetIndex(checkNode), checkNode));
      }
    }

    internal bool IsChecked(ITreeTableNode node)
    {
      // Only leaf nodes have a single value to check/uncheck
      return (node != null) && (node is DevicesDownloadNode) && ((DevicesDownloadNode)node).Checked;
    }

    /// <summary>
    /// Checked rows come back in display order; the dialog then drops items whose installation has
    /// already finished.
    /// </summary>
    internal LList<DevicesDownloadNode> GetCheckedItems()
    {
      LList<DevicesDownloadNode> list = new LList<DevicesDownloadNode>();
      for (int i = 0; i < this.Sentinel.ChildCount; ++i)
      {
        DevicesDownloadNode node = ((DevicesDownloadNode)this.Sentinel.GetChild(i));
        if (node.Checked)
          list.Add(node);
      }
      return list;
    }

    /// <summary>
    /// Returns every row, whether checked or not.
    /// </summary>
    internal LList<DevicesDownloadNode> GetAllItems()
    {
      LList<DevicesDownloadNode> list = new LList<DevicesDownloadNode>();
      for (int i = 0; i < this.Sentinel.ChildCount; ++i)
      {
        DevicesDownloadNode node = ((DevicesDownloadNode)this.Sentinel.GetChild(i));
          list.Add(node);
      }
      return list;
    }
  }
}
