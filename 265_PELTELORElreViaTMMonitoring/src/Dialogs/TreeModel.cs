/*
 * Shows a collection of connectors as a flat, read-only table with three columns: id, role and
 * interface. The constructor defines the columns and wraps each connector in a ConnectorNode.
 * GetValue on each node supplies the cell text by column index. GetNode finds a node again from
 * the text form of its connector id.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TMMonitoring.Dialogs
{
  internal class TreeModel : AbstractTreeTableModel
  {
    #region ctors

    public TreeModel(IConnectorCollection connectors)
    {
      // Columns are added in the order 0, 1, 2 that ConnectorNode.GetValue switches on, so
      // reordering them without changing that switch would put values under the wrong headings.
      UnderlyingModel.AddColumn(Strings.ColumnConnectorId,   HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox,      false);
      UnderlyingModel.AddColumn(Strings.ColumnConnectorRole, HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox,      false);
      UnderlyingModel.AddColumn(Strings.ColumnConnectorInterface, HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
      foreach (IConnector connector in connectors)
        UnderlyingModel.AddRootNode(new ConnectorNode(connector));
    }

    public ConnectorNode GetNode(string stConnectorId)
    {
      // Scans Sentinel's children, casting each to ConnectorNode, and returns the first whose id
      // text equals stConnectorId; a connector id printing as "7" matches "7" but not "07", and no
      // match returns null.
      for (int i = 0; i < Sentinel.ChildCount; i++)
      {
        ConnectorNode node = (ConnectorNode)Sentinel.GetChild(i);
        if (node.Connector.ConnectorId.ToString() == stConnectorId)
          return node;
      }
      return null;
    }

    #endregion ctors
  }

  public class ConnectorNode : ITreeTableNode
  {
    private IConnector _connector;

    public ConnectorNode(IConnector connector)
    {
      _connector = connector;
    }

    public IConnector Connector
    {
      get
      {
        return _connector;
      }
    }

    /// <summary>
    /// A ConnectorNode is always a leaf: zero children, no parent, index -1 and no editable cells.
    /// </summary>
    public int ChildCount
    {
      get
      {
        return 0;
      }
    }

    public ITreeTableNode GetChild(int nIndex)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public int GetIndex(ITreeTableNode node)
    {
      return -1;
    }

    /// <summary>
    /// Any column index other than 0, 1 or 2 yields null.
    /// </summary>
    public object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case 0: return _connector.ConnectorId.ToString();
        case 1: return _connector.ConnectorRole.ToString();
        case 2: return _connector.VisibleInterfaceName;
      }
      return null;
    }

    public bool HasChildren
    {
      get
      {
        return false;
      }
    }

    public bool IsEditable(int nColumnIndex)
    {
      return false;
    }

    public ITreeTableNode Parent
    {
      get
      {
        return null;
      }
    }

    public void SetValue(int nColumnIndex, object value)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public void SwapChildren(int nIndex1, int nIndex2)
    {
    }
  }
}
