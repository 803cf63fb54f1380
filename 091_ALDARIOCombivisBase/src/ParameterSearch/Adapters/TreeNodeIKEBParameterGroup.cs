using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ALDARIO.ParameterModel;
using ALDARIO.Combivis.Base.DeviceEditor.Utilities;
using ALDARIO.Combivis.Base.DeviceEditor.ViewModel;
using ALDARIO.Combivis.Base.ParameterSearch.Utilities;
using ALDARIO.Search.Attributes;
using ALDARIO.Search.Interfaces;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using PELTELOR.ElreVia.Controls.Controls;

namespace ALDARIO.Combivis.Base.ParameterSearch.Adapters
{
  /// <summary>
  /// Tree node for ALDARIO parameter group.
  /// </summary>
  [NotUsableAsPage]
  public class TreeNodeIKEBParameterGroup : ITreeNodeSearchable
  {
    private TreeNodeALDARIOParamListEditorPage _parent;

    private TreeTableNodeDeviceParameter _aldarioParameterGroupNode;

    private TreeTableModelDeviceParameter _deviceParameterModel;

    private List<ITreeNode> _children = new List<ITreeNode>();

    #region Constructors

    public TreeNodeIKEBParameterGroup(TreeNodeALDARIOParamListEditorPage parent, TreeTableNodeDeviceParameter aldarioParameterGroupNode, TreeTableModelDeviceParameter deviceParameterModel)
    {
      _parent = parent;
      _aldarioParameterGroupNode = aldarioParameterGroupNode;
      _deviceParameterModel = deviceParameterModel;
      loadChildren();
    }

    private void loadChildren()
    {
      _children.Clear();
      // Every child is assumed to be a device parameter node; any other node type throws on the
      // cast.
      for (int i = 0; i < _aldarioParameterGroupNode.ChildCount; i++)
      {
        var node = (TreeTableNodeDeviceParameter)_aldarioParameterGroupNode.GetChild(i);
        _children.Add(new TreeNodeIKEBParameter(this, node.Parameter, _deviceParameterModel.EditorPage.GetViewNode(node)));
      }
    }
    #endregion Constructors

    #region ITreeNode implementation

    /// <summary>
    /// String by which the tree node will be identified. Usually the name.
    /// </summary>
    public string Caption
    {
      get
      {
        // Searching a group matches only its full name, the same text as its caption.
        return _aldarioParameterGroupNode.ParameterGroup.FullName;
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
        return new ReadOnlyCollection<ITreeNode>(_children);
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

      if (_aldarioParameterGroupNode != null)
      {
        // The view node is looked up on each call instead of being stored, so it follows the
        // current state of the editor page.
        var viewNode = getViewNode();
        // Without a view node the group is not selected, and its children are not checked either.
        if (viewNode == null)
          return false;

        if (viewNode.Selected)
        {
          return true;
        }
      }

      // check if child node is selected -> select parent
      return Children.Any(o => o.IsSelected());
    }

    /// <summary>
    /// Select this tree node.
    /// </summary>
    public void Select()
    {
      if (_aldarioParameterGroupNode != null)
      {
        var viewNode = getViewNode();
        if (viewNode == null)
          return;

        viewNode.Selected = true;

        // Focus errors are swallowed so the row is still scrolled into view.
        try
        {
          if (!viewNode.Focused)
          {
            viewNode.Focus(0);
          }
          if (!viewNode.View.Focused)
          { // for waiting for "CancelEdit" of TExt
            viewNode.View.Focus();
          }
        }
        catch (System.Exception)
        {
          // ignore -> viewNode.Focus(0) could fail
        }
        viewNode.EnsureVisible(0);
      }
    }

    /// <summary>
    /// UnSelect if selected.
    /// </summary>
    public void Unselect()
    {
      if (_aldarioParameterGroupNode != null)
      {
        var viewNode = getViewNode();
        if (viewNode == null)
          return;

        if (viewNode.Selected)
        {
          viewNode.Selected = false;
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
        return new List<string>() { Caption };
      }
    }
    #endregion // ITreeNodeSearchable implementation

    #region Private methods
    private TreeTableViewNode getViewNode()
    {
      return _deviceParameterModel.EditorPage.GetViewNode(_aldarioParameterGroupNode);
    }

    #endregion //Private methods
  }
}
