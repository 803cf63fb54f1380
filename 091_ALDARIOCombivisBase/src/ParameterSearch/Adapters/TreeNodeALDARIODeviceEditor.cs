using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using ALDARIO.Combivis.Base.DeviceEditor;
using ALDARIO.Combivis.Base.DeviceEditor.ViewModel;
using ALDARIO.Search.Interfaces;

namespace ALDARIO.Combivis.Base.ParameterSearch.Adapters
{
  /// <summary>
  /// Tree node for ALDARIO DeviceEditor.
  /// </summary>
  public class TreeNodeALDARIODeviceEditor : ITreeNodeParentSettable
  {
    private ITreeNode _parent;

    private ALDARIODeviceEditor _aldarioDeviceEditor;

    private List<ITreeNode> _children = new List<ITreeNode>();


    #region Constructors

    public TreeNodeALDARIODeviceEditor(ALDARIODeviceEditor aldarioDeviceEditor)
    {
      // Created as a root; the parent can be set later through the settable interface.
      _parent = null; // no parent
      _aldarioDeviceEditor = aldarioDeviceEditor;
      loadChildren();
    }

    #endregion Constructors

    private void loadChildren()
    {
      _children.Clear();
      // Exactly two fixed pages are wrapped, in this order: inverter parameters, then operator
      // parameters.
      _children.Add(new TreeNodeALDARIOParamListEditorPage(this, Editor.PageInverterParameter));
      _children.Add(new TreeNodeALDARIOParamListEditorPage(this, Editor.PageOperatorParameter));
    }

    #region public properties
    public ALDARIODeviceEditor Editor 
    {
      get { return _aldarioDeviceEditor; }
    }
    #endregion //public properties

    #region ITreeNode implementation
    
    /// <summary>
    /// String by which the tree node will be identified. Usually the name.
    /// </summary>
    public string Caption
    {
      get 
      {
        // Returns an empty caption rather than failing when the editor or its frame is missing.
        if(_aldarioDeviceEditor == null || _aldarioDeviceEditor.DeviceEditorFrame == null)
          return string.Empty;
        return ((IView)_aldarioDeviceEditor.DeviceEditorFrame).Caption;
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

      set
      {
        _parent = value;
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
      // Selected means this editor's frame is the editor view in front; there is no finer
      // selection.
      return SystemInstances.Engine.Frame.EditorViewInFront == _aldarioDeviceEditor.DeviceEditorFrame;
    }

    /// <summary>
    /// Select this tree node.
    /// </summary>
    public void Select()
    {
      // no selection available
    }

    /// <summary>
    /// UnSelect if selected.
    /// </summary>
    public void Unselect()
    {
    // no unselections exist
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
      // display editor instance
      SystemInstances.Engine.Frame.EditorViewInFront = (IEditorView)_aldarioDeviceEditor.DeviceEditorFrame;
    }
    #endregion // ITreeNode implementation

  }

}
