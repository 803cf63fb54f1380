/*
 * Builds the data models and renderers behind an input assistant: a flat list of categories and a
 * tree of items for the chosen category. The category model asks the target for its categories,
 * skips those that report being empty for the scope, and wraps each one in a leaf node.
 * SetCategory loads the chosen category's items as root nodes, and each item node loads its own
 * children only when first asked. The item model keeps a list of column kinds that runs parallel
 * to the view's columns, so that sorting, header icons, saved widths and ItemComparer can turn an
 * index into a kind. The sort column and direction are stored through OptionsHelper and applied
 * again by the next SetCategory, while InputAssistantItemRenderer draws the name column and
 * ItalicTextItemRenderer draws the others.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Errors;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ObjectSources;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.Metadata;
using PELTELOR.ElreVia.Core.Error;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PlcLogicObject;
using System.ComponentModel;
using PELTELOR.ElreVia.LibraryManagement;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.PropertyView;

namespace PELTELOR.ElreVia.InputAssistant
{
  /// <summary>
  /// Model for the category list: one text column, and every category is a root node with no
  /// children.
  /// </summary>
  class InputAssistantCategoryModel : DefaultTreeTableModel
  {
    /// <summary>
    /// Holds the categories in the order their root nodes were added, so the list and the roots
    /// match entry for entry.
    /// </summary>
    private List<IInputAssistantCategory> _alCategories = new List<IInputAssistantCategory>();

    public InputAssistantCategoryModel(IInputAssistantTarget target, InputAssistantScope assistantScope)
    {
      if (target == null)
        throw new ArgumentNullException("target");

      // The single column has no header text and cannot be edited.
      AddColumn(string.Empty, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

      IInputAssistantCategory[] aCategories = target.GetInputAssistantCategories();
      if (aCategories != null)
      {
        foreach (IInputAssistantCategory current in aCategories)
        {
          // Only IInputAssistantCategory2 can report being empty, so categories without it are
          // always listed.
          if (current is IInputAssistantCategory2)
          {
            // Built-in categories get the scope before IsEmpty runs, so the emptiness check uses
            // the same project and object as the dialog.
            if (current is IBuidInInputAssistantCategory)
              (current as IBuidInInputAssistantCategory).AssistantScope = assistantScope;
            IInputAssistantCategory2 cat2 = current as IInputAssistantCategory2;
            if (cat2.IsEmpty(assistantScope.ProjectHandle, assistantScope.ObjectGuid))
              continue;
          }

          // The node and the list entry are added together, so a category is never shown without
          // also being in Categories.
          InputAssistantCategoryNode node = new InputAssistantCategoryNode(current);
          AddRootNode(node);
          _alCategories.Add(current);
        }
      }
    }

    public List<IInputAssistantCategory> Categories
    {
      get { return _alCategories; }
    }
  }

  /// <summary>
  /// Leaf node for one category, showing its Name in column 0; the tree members below report no
  /// children and no parent.
  /// </summary>
  class InputAssistantCategoryNode : ITreeTableNode, IComparable
  {
    IInputAssistantCategory _category;

    public InputAssistantCategoryNode(IInputAssistantCategory category)
    {
      if (category == null)
        throw new ArgumentNullException("category");
      _category = category;
    }

    public IInputAssistantCategory Category
    {
      get { return _category; }
    }

    #region ITreeTableNode Members

    public bool HasChildren
    {
      get { return false; }
    }

    public int ChildCount
    {
      get { return 0; }
    }

    public object GetValue(int nColumnIndex)
    {
      if (nColumnIndex != 0)
        throw new ArgumentOutOfRangeException("nColumnIndex");

      return _category.Name;
    }

    /// <summary>
    /// Category names are read-only, so writes are ignored without an error.
    /// </summary>
    public void SetValue(int nColumnIndex, object value)
    {
    }

    /// <summary>
    /// A leaf has no children, so no node can be found under it.
    /// </summary>
    public int GetIndex(ITreeTableNode node)
    {
      return -1;
    }

    /// <summary>
    /// There are no children to swap, so any index is out of range.
    /// </summary>
    public void SwapChildren(int nIndex1, int nIndex2)
    {
      throw new ArgumentOutOfRangeException("nIndex1");
    }

    /// <summary>
    /// There are no children, so every index is out of range.
    /// </summary>
    public ITreeTableNode GetChild(int nIndex)
    {
      throw new ArgumentOutOfRangeException("nIndex");
    }

    public bool IsEditable(int nColumnIndex)
    {
      if (nColumnIndex != 0)
        throw new ArgumentOutOfRangeException("nColumnIndex");
      return false;
    }

    public ITreeTableNode Parent
    {
      get { return null; }
    }

    #endregion

    #region IComparable Members

    /// <summary>
    /// Orders categories by name with string.CompareTo, which is culture-sensitive; obj must be
    /// another category node.
    /// </summary>
    public int CompareTo(object obj)
    {
      string stName1 = (string)GetValue(0);
      string stName2 = (string)((InputAssistantCategoryNode)obj).GetValue(0);
      return stName1.CompareTo(stName2);
    }
    #endregion
  }

  /// <summary>
  /// Compares item nodes by the text of one column kind and is passed to the base Sort by
  /// InputAssistantItemModel.
  /// </summary>
  class ItemComparer : IComparer
  {
    private InputAssistantItemModel _model;
    InputAssistantItemModel.Columns _column;
    private bool _bAscending = true;

    public ItemComparer(InputAssistantItemModel model, InputAssistantItemModel.Columns column, bool bAscending)
    {
      _model = model;
      _column = column;
      _bAscending = bAscending;
    }

    #region IComparer Members

    /// <summary>
    /// Returns 0 (equal) whenever a value cannot be compared: a node of another type, a column that
    /// is not displayed, or an item without IInputAssistantItem5.
    /// </summary>
    public int Compare(object o1, object o2)
    {
      InputAssistantItemNode nod1 = o1 as InputAssistantItemNode;
      InputAssistantItemNode nod2 = o2 as InputAssistantItemNode;

      if (nod1 == null || nod2 == null)
        return 0;

      // The column has to be on display. For example, after the Origin column is hidden
      // GetColumnIndex returns -1, so every pair compares equal and the order stays as it is.
      int nColumnIndex = _model.GetColumnIndex(_column);
      if (nColumnIndex < 0 || nColumnIndex >= _model.ColumnCount)
        return 0;

      // Column 0 of an item node holds the item object itself, not text (see
      // InputAssistantItemNode.GetValue).
      IInputAssistantItem5 item1 = nod1.GetValue(0) as IInputAssistantItem5;
      IInputAssistantItem5 item2 = nod2.GetValue(0) as IInputAssistantItem5;

      if (item1 == null || item2 == null)
        return 0;
      
      string val1 = string.Empty;
      string val2 = string.Empty;

      switch (_column)
      {
        case InputAssistantItemModel.Columns.NAME:
          val1 = item1.Name;
          val2 = item2.Name;
          break;
        // An item without an address compares as an empty string.
        case InputAssistantItemModel.Columns.ADDRESS:
          if (item1.Address != null)
            val1 = item1.Address.ToString();
          if (item2.Address != null)
            val2 = item2.Address.ToString();
          break;
        case InputAssistantItemModel.Columns.TYPE:
          val1 = item1.Type;
          val2 = item2.Type;
          break;
        case InputAssistantItemModel.Columns.ORIGIN:
          val1 = item1.Origin;
          val2 = item2.Origin;
          break;
      }

      // Null values become empty strings so CompareTo never runs on null, which puts them first
      // when sorting ascending.
      if (val1 == null)
        val1 = string.Empty;
      if (val2 == null)
        val2 = string.Empty;

      // Descending order swaps the operands instead of negating the result; for "a" and "b"
      // ascending gives -1 and descending gives +1.
      if (_bAscending)
        return val1.CompareTo(val2);
      else
        return val2.CompareTo(val1);
    }
    #endregion
  }

  /// <summary>
  /// Model for the item tree: Name is always column 0, and Type, Address and Origin can be shown or
  /// hidden at any time.
  /// </summary>
  class InputAssistantItemModel : VirtualTreeTableModel
  {
    [TypeGuid("{E0F60F8E-23B3-4fef-BE99-680865AE11CC}")]
    public enum Columns
    {
      NAME, ADDRESS, TYPE, ORIGIN
    }

    private int _nProjectHandle;
    private Guid _objectGuid;
    TreeTableView _view;
    private bool _bDisplayOrigin = true;
    private bool _bDisplayType = true;
    private bool _bDisplayAddress = true;
    /// <summary>
    /// Runs parallel to the model's columns: entry i is the kind of column i, and every insert and
    /// remove updates both at the same index.
    /// </summary>
    private LList<Columns> _alDisplayedColumns = new LList<Columns>();
    /// <summary>
    /// Starts as NAME, the enum default, and with _bAcsending true, so the first header click on
    /// Name sorts descending.
    /// </summary>
    private Columns _columnSorted;
    private bool _bAcsending = true;

    public InputAssistantItemModel(int nProjectHandle, Guid objectGuid, bool bDisplayAddressParam, bool bDisplayOriginParam, bool bDisplayTypeParam, TreeTableView view)
    {
      _nProjectHandle = nProjectHandle;
      _objectGuid = objectGuid;
      // The view has to be stored before the display properties are set below, because their
      // setters call SetHeaderIcons, which reads _view.
      _view = view;

      string name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Name");

      // The Name column is added directly instead of through the private InsertColumn, so its kind
      // is recorded by hand on the next line.
      AddColumn(name, HorizontalAlignment.Left, new InputAssistantItemRenderer(null), TextBoxTreeTableViewEditor.TextBox, false);

      _alDisplayedColumns.Add(Columns.NAME);
      // Setting Type, then Address, then Origin with clamped indices always gives the order Name,
      // Type, Address, Origin. With all three on, Origin's index 4 is clamped to 3; with Type off,
      // Address's index 2 is clamped to 1.
      this.bDisplayType = bDisplayTypeParam;
      this.bDisplayAddress = bDisplayAddressParam;
      this.bDisplayOrigin = bDisplayOriginParam;

      // Image index 0 is the ascending arrow and 1 is the descending arrow, which is what
      // SetHeaderIcons relies on.
      ImageList imageList = new ImageList();
      imageList.Images.Add(APEnvironment.Engine.ResourceManager.GetIcon(base.GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.Ascending.ico"));
      imageList.Images.Add(APEnvironment.Engine.ResourceManager.GetIcon(base.GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.Descending.ico"));
      view.SmallImageList = imageList;
    }

    /// <summary>
    /// Setting true adds the Origin column only if it is missing, and setting false removes it if
    /// present. The header icons are then refreshed because column indices may have moved.
    /// </summary>
    public bool bDisplayOrigin
    {
      get { return _bDisplayOrigin; }
      set
      {
        _bDisplayOrigin = value;
        if (_bDisplayOrigin)
        {
          if (!IsColumnDisplayed(Columns.ORIGIN))
          {
            string name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Origin");
            InsertColumn(4, Columns.ORIGIN, name, HorizontalAlignment.Left, new ItalicTextItemRenderer(_view), TextBoxTreeTableViewEditor.TextBox, false);
          }
        }
        else
          RemoveColumn(Columns.ORIGIN);

        SetHeaderIcons(_columnSorted, _bAcsending);
      }
    }

    /// <summary>
    /// Same pattern as bDisplayOrigin for the Address column, which asks for index 2.
    /// </summary>
    public bool bDisplayAddress
    {
      get { return _bDisplayAddress; }
      set
      {
        _bDisplayAddress = value;
        if (_bDisplayAddress)
        {
          if (!IsColumnDisplayed(Columns.ADDRESS))
          {
            string name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Address");
            InsertColumn(2, Columns.ADDRESS, name, HorizontalAlignment.Left, new ItalicTextItemRenderer(_view), TextBoxTreeTableViewEditor.TextBox, false);
          }
        }
        else
          RemoveColumn(Columns.ADDRESS);

        SetHeaderIcons(_columnSorted, _bAcsending);
      }
    }

    /// <summary>
    /// Same pattern for the Type column, which asks for index 1, right after Name.
    /// </summary>
    public bool bDisplayType
    {
      get { return _bDisplayType; }
      set
      {
        _bDisplayType = value;
        if (_bDisplayType)
        {
          if (!IsColumnDisplayed(Columns.TYPE))
          {
            string name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Type");
            InsertColumn(1, Columns.TYPE, name, HorizontalAlignment.Left, new ItalicTextItemRenderer(_view), TextBoxTreeTableViewEditor.TextBox, false);
          }
        }
        else
          RemoveColumn(Columns.TYPE);

        SetHeaderIcons(_columnSorted, _bAcsending);
      }
    }

    /// <summary>
    /// A kind that is already displayed is ignored, so a column is never added twice.
    /// </summary>
    private void InsertColumn(int iIndex, Columns column, string stName, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bEditable)
    {
      if (_alDisplayedColumns.Contains(column))
        return;

      // The requested index is a slot in the full column order, so it is clamped to the number of
      // columns currently shown.
      if (iIndex > _alDisplayedColumns.Count)
        iIndex = _alDisplayedColumns.Count;

      // The model column and its kind are inserted at the same index so the parallel list stays
      // aligned.
      InsertColumn(iIndex, stName, alignment, renderer, editor, bEditable);
      _alDisplayedColumns.Insert(iIndex, column);
    }

    private void RemoveColumn(Columns column)
    {
      // A kind that is not displayed gives -1 and nothing is removed; otherwise the kind and the
      // model column are removed at the same index.
      int indexRemoved = _alDisplayedColumns.IndexOf(column);

      if (indexRemoved >= 0 && indexRemoved < ColumnCount)
      {
        _alDisplayedColumns.Remove(column);
        RemoveColumn(indexRemoved);
      }
    }

    /// <summary>
    /// Returns -1 when the kind is not displayed.
    /// </summary>
    public int GetColumnIndex(Columns column)
    {
      return _alDisplayedColumns.IndexOf(column);
    }

    private bool IsColumnDisplayed(Columns columns)
    {
      return _alDisplayedColumns.Contains(columns);
    }

    /// <summary>
    /// An index outside the displayed columns maps to NAME instead of throwing.
    /// </summary>
    private Columns GetColumn(int iColumnIndex)
    {
      if (iColumnIndex < 0 || iColumnIndex >= _alDisplayedColumns.Count)
        return Columns.NAME;
      return _alDisplayedColumns[iColumnIndex];
    }

    /// <summary>
    /// Widths are stored per column kind, not per index, so they still fit after columns are hidden
    /// or shown; nothing is saved while model and view disagree on the column count.
    /// </summary>
    public void SaveColumnWidths()
    {
      if (ColumnCount != _view.Columns.Count)
        return;

      for (int i = 0; i < ColumnCount; i++)
      {
        Columns column = GetColumn(i);

        OptionsHelper.SaveColumnWidth(column, _view.Columns[i].Width);
      }

    }

    /// <summary>
    /// A stored width of zero or less means none was saved. In that case the view width minus 25 is
    /// shared evenly, for example (425 - 25) / 4 = 100 per column.
    /// </summary>
    public void RestoreColumnWidths()
    {
      for (int i = 0; i < ColumnCount; i++)
      {
        Columns column = GetColumn(i);

        int width = OptionsHelper.ReadColumnWidth(column);
        if (width > 0)
          _view.Columns[i].Width = width;
        else
          _view.Columns[i].Width = (_view.Width - 25) / _view.Columns.Count;
      }

    }

    /// <summary>
    /// Sorts in an explicit direction and saves it in OptionsHelper, so that SetCategory applies it
    /// again to later categories.
    /// </summary>
    public void Sort(Columns column, bool bAscending)
    {
      base.Sort(null, false, new ItemComparer(this, column, bAscending));
      _bAcsending = bAscending;
      _columnSorted = column;
      OptionsHelper.SortedColumn = column;
      OptionsHelper.SortAscending = bAscending;
      SetHeaderIcons(_columnSorted, _bAcsending);
    }

    /// <summary>
    /// Header-click sort: clicking the sorted column flips the direction, and any other column
    /// starts ascending. For example, with Name ascending, clicking Name gives descending and
    /// clicking Type gives Type ascending.
    /// </summary>
    public void Sort(int iColumnIndex)
    {
      Columns column = GetColumn(iColumnIndex);
      bool bParamIsSameColumn = (column == _columnSorted);
      bool bAccendingParam = true;
      if (bParamIsSameColumn)
        bAccendingParam = !_bAcsending;

      base.Sort(null, false, new ItemComparer(this, column, bAccendingParam));
      _bAcsending = bAccendingParam;
      _columnSorted = column;
      OptionsHelper.SortedColumn = _columnSorted;
      OptionsHelper.SortAscending = _bAcsending;
      SetHeaderIcons(_columnSorted, _bAcsending);
    }

    /// <summary>
    /// Loops over the view's columns, mapping each through GetColumn. Only the sorted column gets
    /// an arrow (image 0 or 1); -1 clears the image on the rest.
    /// </summary>
    public void SetHeaderIcons(Columns columnParam, bool bAscending)
    {

      for (int i = 0; i < _view.Columns.Count; i++)
      {
        Columns column = GetColumn(i);

        if (column == columnParam)
        {
          if (bAscending)
            _view.Columns[i].ImageIndex = 0;
          else
            _view.Columns[i].ImageIndex = 1;
        }
        else
          _view.Columns[i].ImageIndex = -1;
      }
    }

    /// <summary>
    /// A null category, or one that returns no items, leaves the tree with no root nodes.
    /// </summary>
    public void SetCategory(IInputAssistantCategory category, bool bStructuredView, InputAssistantScope assistantScope)
    {
      InputAssistantItemNode[] aItemNodeDescr = null;

      if (category != null)
      {
        // Built-in categories get the scope before GetItems, as in the category model.
        if (category is IBuidInInputAssistantCategory)
          (category as IBuidInInputAssistantCategory).AssistantScope = assistantScope;

        // Items become root nodes with no parent, and their children load lazily later.
        IInputAssistantItem[] subItems = category.GetItems(bStructuredView, _nProjectHandle, _objectGuid);
        if (subItems != null)
          aItemNodeDescr = Array.ConvertAll(subItems, item => new InputAssistantItemNode(null, item, this));
      }

      SetRootNodes(aItemNodeDescr);

      // A category that reports itself as sorted keeps its own order; all others go through the
      // base sort with no comparer.
      if (category is IInputAssistantCategory2)
      {
        IInputAssistantCategory2 category2 = category as IInputAssistantCategory2;
        if (!category2.Sorted)
          Sort(null, false, null);
      }
      else
        Sort(null, false, null);

      // The saved sort is applied again unless it is NAME ascending; that Sort call also saves it
      // again and refreshes the header icons.
      Columns type = OptionsHelper.SortedColumn;
      bool bAscending = OptionsHelper.SortAscending;

      if (type != Columns.NAME || !bAscending)
        Sort(type, bAscending);
    }

    /// <summary>
    /// Returns the nodes from root down to the match, or null when there is no match or when the
    /// search throws for any reason.
    /// </summary>
    public InputAssistantItemNode[] FindItemNodePath(string stQualifiedName)
    {
      try
      {
        return FindItemNodePath(null, stQualifiedName, 0);
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Searches level by level: all direct children are checked before any of them is descended
    /// into, so within one subtree a shallower match wins over a deeper one.
    /// </summary>
    private InputAssistantItemNode[] FindItemNodePath(InputAssistantItemNode node, string stQualifiedName, int nDepth)
    {
      // Recursion depth starts at 0 under the root. Going past 6 throws, and the public overload
      // turns that into null for the whole search.
      if (nDepth > 6)
        throw new ArgumentNullException("nDepth");

      ITreeTableNode curr = node != null ? (ITreeTableNode)node : (ITreeTableNode)base.Sentinel;
      System.Diagnostics.Debug.Assert(curr != null);
      int iCount = curr.ChildCount;

      for (int n = 0; n < iCount; n++)
      {
        // ChildCount and GetChild load children lazily, so a search creates the child nodes of
        // every node it visits.
        InputAssistantItemNode node2 = curr.GetChild(n) as InputAssistantItemNode;
        if (node2.Item.QualifiedName == stQualifiedName)
          return GetPath(node2);
      }

      for (int n = 0; n < iCount; n++)
      {
        InputAssistantItemNode node2 = curr.GetChild(n) as InputAssistantItemNode;
        InputAssistantItemNode[] result = FindItemNodePath(node2, stQualifiedName, nDepth + 1);
        if (result != null)
          return result;
      }

      return null;
    }

    /// <summary>
    /// Follows parent links upward, inserting each one at the front, so an item C under B under
    /// root A gives [A, B, C].
    /// </summary>
    private static InputAssistantItemNode[] GetPath(InputAssistantItemNode node)
    {
      Debug.Assert(node != null);

      LList<InputAssistantItemNode> list = new LList<InputAssistantItemNode>();
      list.Insert(0, node);
      while (node.Parent != null)
      {
        list.Insert(0, node.Parent as InputAssistantItemNode);
        node = node.Parent as InputAssistantItemNode;
      }

      InputAssistantItemNode[] path = new InputAssistantItemNode[list.Count];
      list.CopyTo(path);
      return path;
    }
  }

  /// <summary>
  /// Tree node wrapping one item, with a parent link and children that are created on first access
  /// and then kept.
  /// </summary>
  class InputAssistantItemNode : ITreeTableNode, IComparable
  {
    IInputAssistantItem _item;
    InputAssistantItemNode _parent;
    /// <summary>
    /// Stays null until FillChildren runs, and is never reset afterwards.
    /// </summary>
    InputAssistantItemNode[] _children;
    InputAssistantItemModel _model;

    public InputAssistantItemNode(InputAssistantItemNode parent, IInputAssistantItem item, InputAssistantItemModel model)
    {
      if (item == null || model == null)
        throw new ArgumentNullException("item");

      _item = item;
      _parent = parent;
      _model = model;
    }

    public IInputAssistantItem Item
    {
      get { return _item; }
    }

    #region ITreeTableNode Members

    /// <summary>
    /// Asking whether a node has children forces its children to load.
    /// </summary>
    public bool HasChildren
    {
      get { return ChildCount > 0; }
    }

    public int ChildCount
    {
      get
      {
        FillChildren();
        return _children.Length;
      }
    }

    /// <summary>
    /// Columns other than 0 are identified by comparing their header text with the localized Origin
    /// and Address names, and any other column shows the item's Type.
    /// </summary>
    public object GetValue(int nColumnIndex)
    {
      if (nColumnIndex == 0)
        return _item; // Unterstützung für InputAssistantItemRenderer!!!

      string stNameOrigin = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Origin");
      string stNameAddress = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Address");

      if (_model.GetColumnName(nColumnIndex) == stNameOrigin)
      {
        IInputAssistantItem3 origin = _item as IInputAssistantItem3;
        if (origin != null && origin.Origin != null)
          return origin.Origin;
        return string.Empty;
      }

      if (_model.GetColumnName(nColumnIndex) == stNameAddress)
      {
        IInputAssistantItem5 item5 = _item as IInputAssistantItem5;
        if (item5 != null && item5.Address != null)
          return item5.Address.ToString();
        return string.Empty;
      }

      if (!string.IsNullOrEmpty(_item.Type))
        return _item.Type;
      return string.Empty;
    }

    /// <summary>
    /// Items are read-only in the tree.
    /// </summary>
    public void SetValue(int nColumnIndex, object value)
    {
      throw new InvalidOperationException();
    }

    public int GetIndex(ITreeTableNode node)
    {
      FillChildren();
      return Array.IndexOf(_children, node);
    }

    public void SwapChildren(int nIndex1, int nIndex2)
    {
      FillChildren();
      InputAssistantItemNode temp = _children[nIndex1];
      _children[nIndex1] = _children[nIndex2];
      _children[nIndex2] = temp;
    }

    public ITreeTableNode GetChild(int nIndex)
    {
      FillChildren();
      return _children[nIndex];
    }

    public bool IsEditable(int nColumnIndex)
    {
      return false;
    }

    public ITreeTableNode Parent
    {
      get { return _parent; }
    }

    /// <summary>
    /// Runs its body only once; an item with no sub-items gets an empty array, so its provider is
    /// not asked again.
    /// </summary>
    private void FillChildren()
    {
      if (_children == null)
      {
        IInputAssistantItem[] items = _item.GetItems();
        if (items != null && items.Length > 0)
        {
          _children = new InputAssistantItemNode[items.Length];
          for (int i = 0; i < items.Length; i++)
            _children[i] = new InputAssistantItemNode(this, items[i], _model);
        }
        else
          _children = new InputAssistantItemNode[0];

        // The children are passed to Fun.StableSort once, when they are loaded; GetChild, GetIndex
        // and the search then see that order.
        Fun.StableSort(_children);
      }
    }

    #endregion

    #region IComparable Members

    /// <summary>
    /// Compares by item name with culture-sensitive string.CompareTo; obj must be another item
    /// node.
    /// </summary>
    public int CompareTo(object obj)
    {
      string stName1 = _item.Name;
      string stName2 = ((InputAssistantItemNode)obj)._item.Name;
      return stName1.CompareTo(stName2);
    }
    #endregion

    /// <summary>
    /// Checks only children that are already loaded, by reference, and does not trigger loading, so
    /// it returns false before the first load.
    /// </summary>
    public bool HasChildItem(IInputAssistantItem item)
    {
      if (_children != null)
        foreach (InputAssistantItemNode child in _children)
        {
          IInputAssistantItem childItem = child.Item;
          if (childItem == item)
            return true;
        }
      return false;
    }
  }

  #region Renderer

  /// <summary>
  /// Draws the secondary columns in italic, with a much lighter shade of the view's text color on a
  /// transparent background.
  /// </summary>
  class ItalicTextItemRenderer : LabelTreeTableViewRenderer
  {
    TreeTableView _view;

    public ItalicTextItemRenderer(TreeTableView view)
      : base(false)
    {
      _view = view;
    }

    protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
    {
      return FontStyle.Italic;
    }

    /// <summary>
    /// The view is needed here because the text color comes from the view's ForeColor.
    /// </summary>
    protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
    {
      return new SolidBrush(ControlPaint.LightLight(_view.ForeColor));
    }

    protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
    {
      return new SolidBrush(Color.Transparent);
    }
  }

  /// <summary>
  /// Draws the name column: the item's icon, then the name, in bold when the item is selectable,
  /// with an optional yellow mark behind the matching text.
  /// </summary>
  class InputAssistantItemRenderer : ITreeTableViewRenderer
  {

    /// <summary>
    /// A single static format shared by every instance: no wrapping, an ellipsis at the cut,
    /// vertical centering, and '&amp;' drawn as a normal character.
    /// </summary>
    private static readonly StringFormat LEFT_FORMAT;
    /// <summary>
    /// Returns the text to highlight; when it is null no highlighting or namespace prefix is used,
    /// and the model passes null for its Name column.
    /// </summary>
    private Func<string> _highlightSubstringDelegate;

    static InputAssistantItemRenderer()
    {
      LEFT_FORMAT = new StringFormat(StringFormat.GenericTypographic);
      LEFT_FORMAT.Alignment = StringAlignment.Near;
      LEFT_FORMAT.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
      LEFT_FORMAT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
      LEFT_FORMAT.LineAlignment = StringAlignment.Center;
      LEFT_FORMAT.Trimming = StringTrimming.EllipsisCharacter;
    }

    internal InputAssistantItemRenderer(Func<string> highlightSubstringDelegate)
    {
      _highlightSubstringDelegate = highlightSubstringDelegate;
    }

    #region ITreeTableViewRenderer Members

    /// <summary>
    /// Width = small icon width + 6, plus name width + 12 when there is a name, plus 2. For
    /// example, a 16 px icon and an 80 px name give 16 + 6 + 80 + 12 + 2 = 116.
    /// </summary>
    public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      if (node == null)
        throw new ArgumentNullException("node");
      if (g == null)
        throw new ArgumentNullException("g");

      TreeTableView view = node.View;
      if (view == null)
        throw new ArgumentException("The node is not associated with a view.");

      IInputAssistantItem item = node.CellValues[nColumnIndex] as IInputAssistantItem;

      int iWidth = SystemInformation.SmallIconSize.Width + 6;
      if (item != null && item.Name != null)
      {
        if (item.Selectable)
        {
          using (Font boldFont = new Font(view.Font, FontStyle.Bold))
          {
            iWidth += (int)g.MeasureString(item.Name, boldFont, -1, LEFT_FORMAT).Width;
          }
        }
        else
        {
          iWidth += (int)g.MeasureString(item.Name, view.Font, -1, LEFT_FORMAT).Width;
        }

        iWidth += 12;
      }

      iWidth += 2;

      return iWidth;
    }

    /// <summary>
    /// The editable area is the text part of the cell, starting after the icon width plus 4.
    /// </summary>
    public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      if (node == null)
        throw new ArgumentNullException("node");

      Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);

      bounds.X += SystemInformation.SmallIconSize.Width + 4;
      bounds.Width -= SystemInformation.SmallIconSize.Width + 4;
      return bounds;
    }

    public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      if (node == null)
        throw new ArgumentNullException("node");
      if (g == null)
        throw new ArgumentNullException("g");

      TreeTableView view = node.View;
      if (view == null)
        throw new ArgumentException("The node is not associated with a view.");

      IInputAssistantItem item = node.CellValues[nColumnIndex] as IInputAssistantItem;

      Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);

      if (item != null)
      {
        // draw icon
        if (item.Icon != null)
        {
          // The icon sits 2 px from the left edge and is centered vertically in the cell.
          Rectangle iconRect = new Rectangle(
            bounds.Left + 2,
            bounds.Top + (bounds.Height - SystemInformation.SmallIconSize.Height) / 2,
            SystemInformation.SmallIconSize.Width,
            SystemInformation.SmallIconSize.Height);
          g.DrawIcon((Icon)item.Icon, iconRect);
        }

        // The text starts after the icon width plus a 6 px gap, the same space GetPreferredWidth
        // adds.
        bounds.X += SystemInformation.SmallIconSize.Width + 6;
        bounds.Width -= SystemInformation.SmallIconSize.Width + 6;

        if (item.Name != null)
        {
          int textWidth = 0;
          using (Brush forecolorBrush = new SolidBrush(view.ForeColor))
          {
            if (item.Selectable)
            {
              using (Font boldFont = new Font(view.Font, FontStyle.Bold))
              {
                string highlight = _highlightSubstringDelegate != null ? _highlightSubstringDelegate() : null;
                string name = item.Name;
                // While highlighting, an IInputAssistantItem5 with a namespace is drawn as
                // "Namespace.Name", so the match can fall in the namespace part.
                if (_highlightSubstringDelegate != null)
                {
                  if (item is IInputAssistantItem5)
                  {
                    IInputAssistantItem5 item5 = item as IInputAssistantItem5;
                    if (!string.IsNullOrEmpty(item5.Namespace))
                      name = item5.Namespace + "." + item5.Name;
                  }
                }
                
                // The match is found case-insensitively, and only its first occurrence is marked.
                int iIndex =
                  string.IsNullOrEmpty(highlight) ? -1 : name.IndexOf(highlight, StringComparison.OrdinalIgnoreCase);
                
                if (iIndex >= 0)
                {
                  string stLeft = name.Substring(0, iIndex);
                  string stHighlighted = name.Substring(iIndex, highlight.Length);
                  // Each text is measured between "<" and ">" and the width of "<>" is subtracted,
                  // so leading and trailing spaces count and TextRenderer's padding cancels out.
                  int nTextIndent = TextRenderer.MeasureText("<" + stLeft + ">", boldFont).Width - TextRenderer.MeasureText("<>", boldFont).Width;
                  int nHighlightedWidth = TextRenderer.MeasureText("<" + stHighlighted + ">", boldFont).Width - TextRenderer.MeasureText("<>", boldFont).Width;
                  int nWidthOfTextToDraw = (int)g.MeasureString(item.Name, boldFont, bounds.Width, LEFT_FORMAT).Width;
                  int nWidthOfWholeText = (int)g.MeasureString(item.Name, boldFont, int.MaxValue, LEFT_FORMAT).Width;

                  int nWidth = bounds.Width;
                  // When the whole text plus 6 does not fit in the drawn width, the width of an
                  // ellipsis is taken off the usable width.
                  if (nWidthOfWholeText + 6 > nWidthOfTextToDraw)
                    nWidth -= TextRenderer.MeasureText("<...>", boldFont).Width - TextRenderer.MeasureText("<>", boldFont).Width;

                  int nPos = bounds.X + nTextIndent;
                  // The mark is drawn only if it starts at least 12 px before the usable right
                  // edge, and it is cut off at that edge. For example, with X = 20, usable width
                  // 100, indent 70 and match width 50, the mark starts at 90 and is cut to 30.
                  if (nPos + 12 < bounds.X + nWidth)
                  {
                    if (nPos + nHighlightedWidth > bounds.X + nWidth)
                      nHighlightedWidth -= (nPos + nHighlightedWidth) - (bounds.X + nWidth);

                    g.FillRectangle(Brushes.Yellow,
                      new Rectangle(bounds.X + nTextIndent, bounds.Y, nHighlightedWidth, bounds.Height));
                  }
                }

                // The name is drawn after the fill so the text sits on top of the yellow mark.
                g.DrawString(name, boldFont, forecolorBrush, bounds, LEFT_FORMAT);
                textWidth = (int)g.MeasureString(item.Name, boldFont, -1, LEFT_FORMAT).Width;
              }
            }
            else
            {
              g.DrawString(item.Name, view.Font, forecolorBrush, bounds, LEFT_FORMAT);
              textWidth = (int)g.MeasureString(item.Name, view.Font, -1, LEFT_FORMAT).Width;
            }
          }

          bounds.X += textWidth + 12;
          bounds.Width -= textWidth + 12;
        }
      }
    }

    /// <summary>
    /// Returns the plain item name, without any namespace prefix.
    /// </summary>
    public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
    {
      if (node == null)
        throw new ArgumentNullException("node");

      IInputAssistantItem item = node.CellValues[nColumnIndex] as IInputAssistantItem;
      if (item == null)
        return string.Empty;
      return item.Name;
    }

    #endregion
  }

  #endregion
}
