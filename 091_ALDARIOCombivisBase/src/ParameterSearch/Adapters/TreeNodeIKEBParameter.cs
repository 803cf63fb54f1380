using System.Collections.Generic;
using System.Collections.ObjectModel;
using ALDARIO.ParameterModel;
using ALDARIO.Combivis.ParameterModel.Utilities;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using ALDARIO.Search.Attributes;
using ALDARIO.Search.Interfaces;
using PELTELOR.ElreVia.Controls.Controls;

namespace ALDARIO.Combivis.Base.ParameterSearch.Adapters
{
  /// <summary>
  /// Tree node for ALDARIO parameter.
  /// </summary>
  [NotUsableAsPage]
  public class TreeNodeIKEBParameter : ITreeNodeSearchable
  {
    private ITreeNode _parent;

    private IKEBDeviceParameter _aldarioParameter;

    /// <summary>
    /// contains child nodes if the parameter is a composite parameter
    /// </summary>
    private TreeTableViewNode _treeTableViewNode;

    private ReadOnlyCollection<ITreeNode> _children;

    #region Constructors

    /// <summary>
    /// Public constructors restrict parents to a group or a composite parameter; both forward to
    /// the private one.
    /// </summary>
    public TreeNodeIKEBParameter(TreeNodeIKEBParameterGroup parent, IKEBDeviceParameter aldarioParameter, TreeTableViewNode treeTableViewNode)
      : this((ITreeNode)parent, aldarioParameter, treeTableViewNode)
    {
    }

    public TreeNodeIKEBParameter(TreeNodeIKEBParameter parent, IKEBDeviceParameter aldarioParameter, TreeTableViewNode treeTableViewNode)
      : this((ITreeNode)parent, aldarioParameter, treeTableViewNode)
    {
    }

    private TreeNodeIKEBParameter(ITreeNode parent, IKEBDeviceParameter aldarioParameter, TreeTableViewNode treeTableViewNode)
    {
      _parent = parent;
      _aldarioParameter = aldarioParameter;
      _treeTableViewNode = treeTableViewNode;
      // Children are built eagerly, so a whole composite subtree is created with its root.
      loadChildren();
    }

    private void loadChildren()
    {
      List<ITreeNode> children = new List<ITreeNode>();

      IXML_ParameterViewModel mainParameter = _aldarioParameter.XML_Parameter.MainParameter;
      // Only composite parameters have children; all other kinds get an empty, fixed child list.
      if (_aldarioParameter.XML_Parameter.CANopenType == CANopenType.Composite)
      {
        // get or create subparameter list
        for (int i = 0; i < _treeTableViewNode.Nodes.Count; i++)
        {
          // Subparameters are paired with view nodes by index, so the view node count must not
          // exceed the subparameter count or the index fails.
          children.Add(new TreeNodeIKEBParameter(this, ParameterModelUtilities.CreateDeviceParameter(mainParameter.SubParameters[i], _aldarioParameter.DeviceReference), _treeTableViewNode.Nodes[i]));
        }
      }
      _children = new ReadOnlyCollection<ITreeNode>(children);
    }

    #endregion Constructors

    #region Public properties

    /// <summary>
    /// Wrapped ALDARIO parameter.
    /// </summary>
    public IKEBDeviceParameter ALDARIOParameter
    {
      get
      {
        return _aldarioParameter;
      }
    }
    #endregion Public properties

    #region ITreeNode implementation

    /// <summary>
    /// String by which the tree node will be identified. Usually the name.
    /// </summary>
    public string Caption
    {
      get
      {
        // The caption is the full name, which is also what path formatting shows for a parameter
        // result.
        return _aldarioParameter.XML_Parameter.FullName;
      }
    }

    /// <summary>
    /// Reference to the parent tree node.
    /// </summary>
    public ITreeNode Parent
    {
      get
      {
        return _parent;
      }
    }

    /// <summary>
    /// List of children.
    /// </summary>
    public ReadOnlyCollection<ITreeNode> Children
    {
      get
      {
        return _children;
      }
    }

    /// <summary>
    /// Flag to determine if the caption of this tree node item should be displayed.
    /// In some cases a tree node only acts as a parent/grouping node so that the internal hierarchy is kept.
    /// </summary>
    public bool IsCaptionVisible
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Check whether the tree node is selected.
    /// </summary>
    /// <returns>T/F - selected or not.</returns>
    public bool IsSelected()
    {
      // A node without a view node is never reported as selected.
      return _treeTableViewNode != null && _treeTableViewNode.Selected;
    }

    /// <summary>
    /// Select this tree node.
    /// </summary>
    public void Select()
    {
      if (_treeTableViewNode != null)
      {
        // Selection is set before focusing so the focused row is the selected one.
        _treeTableViewNode.Selected = true;

        // Focus errors are swallowed so scrolling and deselecting parents still happen.
        try
        {
          if (!_treeTableViewNode.Focused)
          {
            _treeTableViewNode.Focus(0);
          }
          if (!_treeTableViewNode.View.Focused)
          { // for waiting for "CancelEdit" of TExt
            _treeTableViewNode.View.Focus();
          }
        }
        catch (System.Exception)
        {
          // ignore -> _treeTableViewNode.Focus(0) could fail
        }
        _treeTableViewNode.EnsureVisible(0);

        // deselect parents
        var parent = _treeTableViewNode.Parent;
        // Clears selection on every ancestor so only this parameter row stays selected, not its
        // group or composite parent.
        while (parent != null)
        {
          parent.Selected = false;
          parent = parent.Parent;
        }
      }
    }

    /// <summary>
    /// UnSelect if selected.
    /// </summary>
    public void Unselect()
    {
      if (_treeTableViewNode != null)
      {
        if (_treeTableViewNode.Selected)
        {
          _treeTableViewNode.Selected = false;
        }
      }
    }

    /// <summary>
    /// Display (Select to front, even if not selectable) this tree node.
    /// </summary>
    /// <remarks>
    /// This is the default implementation but it may not be ok for all frames. For that reason we have created a
    /// behavior for showing Editors. This behavior is extended for each editor and the right window is opened.
    /// If a new one is needed, the developer must ensure it is used for that editor window.
    /// </remarks>
    public void Show()
    {
    }
    #endregion // ITreeNode implementation

    #region ITreeNodeSearchable implementation

    /// <summary>
    /// Provides strings on which to search on.
    /// </summary>
    public IEnumerable<string> SearchStrings
    {
      get
      {
        // Which strings are offered depends on the search options read at enumeration time, so
        // results follow the current option settings. With every option off nothing is searchable.
        if (Options.OptionAccess.ParameterSearchOptions.AddressSearchFieldActive)
        { // address test
          // string search - editor simulates integer
          yield return string.Format("0x{0:X4}", _aldarioParameter.XML_Parameter.Address);
          // Two hex spellings are offered so an address matches in either notation, e.g. address
          // 0x1A2 yields "0x01A2" and "01A2h".
          yield return string.Format("{0:X4}h", _aldarioParameter.XML_Parameter.Address);
        }
        if (Options.OptionAccess.ParameterSearchOptions.IDTextSearchFieldActive)
        { // IDText
          yield return _aldarioParameter.XML_Parameter.IDText;
        }
        if (Options.OptionAccess.ParameterSearchOptions.ParameterNameSearchFieldActive)
        {
          // localized parameter name
          yield return _aldarioParameter.XML_Parameter.LocalizedName;
        }

      }
    }
    #endregion // ITreeNodeSearchable implementation
  }
}
