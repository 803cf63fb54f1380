using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using ALDARIO.Combivis.Base.Properties;
using ALDARIO.Search.Interfaces;
using ALDARIO.Search.Tree;
using ALDARIO.Utilities.Icons;


namespace ALDARIO.Combivis.Base.ParameterSearch.Views
{
  /// <summary>
  /// This view is used to display and navigate the search results.
  /// </summary>
  public class SearchResultsDisplayView : UserControl, IView
  {
    #region Private attributes

    private ALDARIOParameterFindView _aldarioParameterFindView;

    private string _searchString = string.Empty;

    #endregion // Private attributes

    #region Constructors

    /// <summary>
    /// The constructor.
    /// </summary>
    public SearchResultsDisplayView()
    {
      this.InitializeComponent();
      // Sets the buttons for an empty list before any result is added: all disabled.
      this.updateNavigationButtonStates();
      this.VisibleChanged += new System.EventHandler(this.SearchResultsDisplayView_VisibleChanged);
    }

    #endregion // Constructors

    #region Public properties

    /// <summary>
    /// Reference to the searcher.
    /// </summary>
    public ALDARIOParameterFindView ALDARIOParameterFindView
    {
      get
      {
        return _aldarioParameterFindView;
      }

      set
      {
        _aldarioParameterFindView = value;
      }
    }

    /// <summary>
    /// Actual search string.
    /// </summary>
    public string SearchString
    {
      get
      {
        return _searchString;
      }

      set
      {
        _searchString = value;
      }
    }

    /// <summary>
    /// Provides all ListItemITreeNodes which are displayed in the view's result list.
    /// </summary>
    public IEnumerable<ListItemITreeNode> SearchResultListItems
    {
      get
      {
        // Only tree node entries are returned; separators and other list entries are skipped.
        return this.listBoxSearchResults.Items.OfType<ListItemITreeNode>();
      }
    }
    #endregion // Public properties

    #region Public methods

    /// <summary>
    /// IView implementation of IStandardCommands
    /// </summary>
    /// <param name="commandGuid"></param>
    /// <returns></returns>
    public bool CanExecuteStandardCommand(System.Guid commandGuid)
    {
      return false;
    }
    #endregion // Public methods

    #region Private methods
    // Attach to the parent's closed event when the visibility changes
    private void SearchResultsDisplayView_VisibleChanged(object sender, System.EventArgs e)
    {
      this.attachClosedEvent();
    }

    /// <summary>
    /// Attach event handlers to the parent listener.
    /// </summary>
    private void attachClosedEvent()
    {
      var parent = this.Control.Parent;
      if (parent != null)
      {
        // The parent type is not known here, so its Closed event is looked up by reflection; a
        // parent without one is ignored.
        var e = parent.GetType().GetEvent("Closed", BindingFlags.Public | BindingFlags.Instance);
        if (e != null)
        {
          // Binds the private parentClosed method by name; renaming it makes this throw, since the
          // last argument asks for failure on a missing method.
          var handler = Delegate.CreateDelegate(
            e.EventHandlerType,
            this,
            "parentClosed",
            true);

          // Visibility can change many times, so the handler is removed before adding it to keep
          // exactly one subscription.
          e.RemoveEventHandler(parent, handler);
          e.AddEventHandler(parent, handler);
        }
      }
    }

    /// <summary>
    /// Event handler if mother window is closed
    /// </summary>
    private void parentClosed(object sender, EventArgs e)
    {
      // stop running search threads
      if (_aldarioParameterFindView != null)
      {
        // Closing the host window stops any running search so it does not keep adding results to a
        // closed view.
        _aldarioParameterFindView.StopSearch();
      }
    }

    // Handle selected index change in search results ListBox
    private void listBoxSearchResults_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      this.updateNavigationButtonStates();
    }

    // Move focus to selected search result
    private void listBoxSearchResults_DoubleClick(object sender, System.EventArgs e)
    {
      this.selectCurrentSearchResult();
    }

    // Select search result on return
    private void listBoxSearchResults_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == System.Windows.Forms.Keys.Return)
      {
        this.selectCurrentSearchResult();
      }
    }

    // Handle click on 'select search result' toolstrip button
    private void toolStripButtonSelectSearchResult_Click(object sender, System.EventArgs e)
    {
      this.selectCurrentSearchResult();
    }

    // Handle click on 'jump to previous search result' toolstrip button
    private void toolStripButtonMovePrevious_Click(object sender, System.EventArgs e)
    {
      this.movePrevious();
    }

    // Handle click on 'jump to next search result' toolstrip button
    private void toolStripButtonMoveNext_Click(object sender, System.EventArgs e)
    {
      this.moveNext();
    }
    #endregion // Private methods

    #region methods used by ALDARIOParameterFindView

    /// <summary>
    /// Add search result to list of search results.
    /// </summary>
    /// <param name="searchResult">search result to add</param>
    public void AddSearchResult(ITreeNode searchResult)
    {
      // Results are shown with the long path format so entries from different pages stay
      // distinguishable.
      ListItemITreeNode item = new ListItemITreeNode(searchResult, ParameterSearchViewHelper.FormatTreeNodeAsPath(searchResult, useLongFormat: true));
      this.listBoxSearchResults.Items.Add(item);
      updateNavigationButtonStates();
      // The caption includes the result count, so the frame is asked to refresh it after every
      // change to the list.
      SystemInstances.Engine.Frame.UpdateCaption(this);
    }

    /// <summary>
    /// format tree node path
    /// </summary>
    /// <param name="node">start node</param>
    /// <returns>formatted node path</returns>
    private string formatTreeNodeAsPath(ITreeNode node)
    {
      List<string> resultItems = new List<string>();

      for (ITreeNode itreeNode = node; null != itreeNode; itreeNode = itreeNode.Parent)
      {
        if (itreeNode.IsCaptionVisible)
        {
          // insert at first position
          resultItems.Insert(0, itreeNode.Caption);
        }
      }

      return string.Join(" - ", resultItems);
    }

    /// <summary>
    /// Remove nodes from the results list.
    /// </summary>
    /// <param name="nodesToRemove"></param>
    /// <param name="searchParents">also remove parent nodes.</param>
    public void RemoveNodes(List<ITreeNode> nodesToRemove, bool searchParents)
    {
      // Removals are buffered because the list items cannot be changed while they are being
      // enumerated.
      List<ListItemITreeNode> nodesToRemoveItems = new List<ListItemITreeNode>();
      foreach (ITreeNode node in nodesToRemove)
      {
        foreach (ListItemITreeNode listItem in this.listBoxSearchResults.Items.OfType<ListItemITreeNode>())
        {
          // parent node can be 'child' of nodesToRemove
          List<ITreeNode> comparisonNodes = new List<ITreeNode>();
          if (listItem.Value != null)
          {
            comparisonNodes.Add(listItem.Value);
            if (searchParents)
            {
              // With searchParents, a result is also removed when any of its ancestors is in the
              // list to remove, e.g. removing a group removes all its parameter results.
              comparisonNodes.AddRange(TreeHelper.GetAllParents(listItem.Value, includeNode: false));
            }
          }

          foreach (ITreeNode childNode in comparisonNodes)
          {
            // A result matching several nodes is buffered more than once; removing an item already
            // gone has no effect.
            if (childNode.Equals(node))
            {
              // add to remove buffer
              nodesToRemoveItems.Add(listItem);
            }
          }

        }
      }

      // we cannot remove during iteration
      foreach (ListItemITreeNode listItem in nodesToRemoveItems)
      {
        this.listBoxSearchResults.Items.Remove(listItem);
      }

      updateNavigationButtonStates();
      SystemInstances.Engine.Frame.UpdateCaption(this);
    }

    /// <summary>
    /// remove all search results.
    /// </summary>
    public void RemoveAllNodes()
    {
      this.listBoxSearchResults.Items.Clear();
      updateNavigationButtonStates();
      SystemInstances.Engine.Frame.UpdateCaption(this);
    }

    /// <summary>
    /// compose caption.
    /// </summary>
    /// <returns></returns>
    private string composeCaption()
    {
      // Without a search string the count is meaningless, so a fixed caption is shown.
      if (string.IsNullOrWhiteSpace(_searchString))
      {
        return Resources.rsParameterSearchResultsCaptionEmpty;
      }

      return string.Format(Resources.rsParameterSearchResultsCaption, _searchString, this.listBoxSearchResults.Items.Count);
    }

    // Selects the current search result in the search results list
    private void selectCurrentSearchResult()
    {
      object selectedValue = this.listBoxSearchResults.SelectedItem;
      // Separators, marker entries and results without a searchable value are ignored, as is a
      // missing find view.
      if (selectedValue is ListItemITreeNode && _aldarioParameterFindView != null && ((ListItemITreeNode)selectedValue).Value is ITreeNodeSearchable)
      {
        ITreeNodeSearchable searchableResult = (ITreeNodeSearchable)((ListItemITreeNode)selectedValue).Value;
        // The wait cursor is reset only if selection returns normally; an exception leaves it set.
        SystemInstances.FrameForm.Cursor = Cursors.WaitCursor;
        _aldarioParameterFindView.SelectSearchResult(searchableResult);
        SystemInstances.FrameForm.Cursor = Cursors.Default;
      }
    }

    // Moves to the previous search result
    private void movePrevious()
    {
      // At index 0 or with nothing selected, the selection stays and only the current result, if
      // any, is reselected.
      int reverseIndex = this.listBoxSearchResults.SelectedIndex;
      if (reverseIndex > 0)
      {
        this.listBoxSearchResults.SelectedIndex = reverseIndex - 1;
      }

      if (this.listBoxSearchResults.SelectedIndex > -1)
      {
        this.selectCurrentSearchResult();
      }

      this.updateNavigationButtonStates();
    }

    // Moves to the next search result
    private void moveNext()
    {
      int selectedIndex = this.listBoxSearchResults.SelectedIndex;
      // With nothing selected the index is -1, so the first result is chosen; at the last result
      // the selection stays.
      if (selectedIndex < this.listBoxSearchResults.Items.Count - 1)
      {
        this.listBoxSearchResults.SelectedIndex = selectedIndex + 1;
        this.selectCurrentSearchResult();
      }

      if (this.listBoxSearchResults.SelectedIndex > -1)
      {
        this.selectCurrentSearchResult();
      }

      this.updateNavigationButtonStates();
    }

    // Update the toolstrip search result navigation buttons
    private void updateNavigationButtonStates()
    {
      // Next stays enabled with no selection as long as the list is not empty, since moving next
      // from -1 selects the first item.
      this.toolStripButtonSelectSearchResult.Enabled = this.listBoxSearchResults.SelectedIndex > -1;
      this.toolStripButtonMovePrevious.Enabled = this.listBoxSearchResults.SelectedIndex > 0;
      this.toolStripButtonMoveNext.Enabled = this.listBoxSearchResults.SelectedIndex < this.listBoxSearchResults.Items.Count - 1;
    }
    #endregion // methods used by ALDARIOParameterFindView

    #region Windows Form Designer generated code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// This method is required for Windows Form designer support.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchResultsDisplayView));
      this.listBoxSearchResults = new System.Windows.Forms.ListBox();
      this.panelTop = new System.Windows.Forms.Panel();
      this.toolStripNavigation = new System.Windows.Forms.ToolStrip();
      this.toolStripButtonSelectSearchResult = new System.Windows.Forms.ToolStripButton();
      this.toolStripNavigationSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripButtonMovePrevious = new System.Windows.Forms.ToolStripButton();
      this.toolStripButtonMoveNext = new System.Windows.Forms.ToolStripButton();
      this.panelTop.SuspendLayout();
      this.toolStripNavigation.SuspendLayout();
      this.SuspendLayout();
      // 
      // listBoxSearchResults
      // 
      resources.ApplyResources(this.listBoxSearchResults, "listBoxSearchResults");
      this.listBoxSearchResults.FormattingEnabled = true;
      this.listBoxSearchResults.Name = "listBoxSearchResults";
      this.listBoxSearchResults.SelectedIndexChanged += new System.EventHandler(this.listBoxSearchResults_SelectedIndexChanged);
      this.listBoxSearchResults.DoubleClick += new System.EventHandler(this.listBoxSearchResults_DoubleClick);
      this.listBoxSearchResults.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxSearchResults_KeyDown);
      // 
      // panelTop
      // 
      resources.ApplyResources(this.panelTop, "panelTop");
      this.panelTop.Controls.Add(this.toolStripNavigation);
      this.panelTop.Name = "panelTop";
      // 
      // toolStripNavigation
      // 
      resources.ApplyResources(this.toolStripNavigation, "toolStripNavigation");
      this.toolStripNavigation.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStripNavigation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonSelectSearchResult,
            this.toolStripNavigationSeparator1,
            this.toolStripButtonMovePrevious,
            this.toolStripButtonMoveNext});
      this.toolStripNavigation.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
      this.toolStripNavigation.Name = "toolStripNavigation";
      // 
      // toolStripButtonSelectSearchResult
      // 
      resources.ApplyResources(this.toolStripButtonSelectSearchResult, "toolStripButtonSelectSearchResult");
      this.toolStripButtonSelectSearchResult.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripButtonSelectSearchResult.Image = global::ALDARIO.Combivis.Base.Properties.Resources.application_get;
      this.toolStripButtonSelectSearchResult.Name = "toolStripButtonSelectSearchResult";
      this.toolStripButtonSelectSearchResult.Click += new System.EventHandler(this.toolStripButtonSelectSearchResult_Click);
      // 
      // toolStripNavigationSeparator1
      // 
      resources.ApplyResources(this.toolStripNavigationSeparator1, "toolStripNavigationSeparator1");
      this.toolStripNavigationSeparator1.Name = "toolStripNavigationSeparator1";
      // 
      // toolStripButtonMovePrevious
      // 
      resources.ApplyResources(this.toolStripButtonMovePrevious, "toolStripButtonMovePrevious");
      this.toolStripButtonMovePrevious.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripButtonMovePrevious.Image = global::ALDARIO.Combivis.Base.Properties.Resources.resultset_previous;
      this.toolStripButtonMovePrevious.Name = "toolStripButtonMovePrevious";
      this.toolStripButtonMovePrevious.Click += new System.EventHandler(this.toolStripButtonMovePrevious_Click);
      // 
      // toolStripButtonMoveNext
      // 
      resources.ApplyResources(this.toolStripButtonMoveNext, "toolStripButtonMoveNext");
      this.toolStripButtonMoveNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripButtonMoveNext.Image = global::ALDARIO.Combivis.Base.Properties.Resources.resultset_next;
      this.toolStripButtonMoveNext.Name = "toolStripButtonMoveNext";
      this.toolStripButtonMoveNext.Click += new System.EventHandler(this.toolStripButtonMoveNext_Click);
      // 
      // SearchResultsDisplayView
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this.listBoxSearchResults);
      this.Controls.Add(this.panelTop);
      this.Name = "SearchResultsDisplayView";
      this.panelTop.ResumeLayout(false);
      this.panelTop.PerformLayout();
      this.toolStripNavigation.ResumeLayout(false);
      this.toolStripNavigation.PerformLayout();
      this.ResumeLayout(false);

    }

    /// <summary>
    /// The tollbar containing the search results navigation.
    /// </summary>
    private System.Windows.Forms.ToolStrip toolStripNavigation;

    /// <summary>
    /// The select search result button.
    /// </summary>
    private System.Windows.Forms.ToolStripButton toolStripButtonSelectSearchResult;

    /// <summary>
    /// The navigation toolbar separator.
    /// </summary>
    private System.Windows.Forms.ToolStripSeparator toolStripNavigationSeparator1;

    /// <summary>
    /// The go to previous search result button.
    /// </summary>
    private System.Windows.Forms.ToolStripButton toolStripButtonMovePrevious;

    /// <summary>
    /// The go to next search result button.
    /// </summary>
    private System.Windows.Forms.ToolStripButton toolStripButtonMoveNext;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// List box containing the search results.
    /// </summary>
    private System.Windows.Forms.ListBox listBoxSearchResults;

    /// <summary>
    /// The top area of the view holding the navigation toolbar.
    /// </summary>
    private System.Windows.Forms.Panel panelTop;

    #endregion // Windows Form Designer generated code

    #region IView Members

    /// <summary>
    /// Get caption to display.
    /// </summary>
    public string Caption
    {
      get
      {
        // Also used as the description and by the factory, so the count shows in every place the
        // view is named.
        return this.composeCaption();
      }
    }

    /// <summary>
    /// Return the control implementing this IView.
    /// </summary>
    public Control Control
    {
      get
      {
        return this;
      }
    }

    /// <summary>
    /// Get DockingPosition when shown.
    /// </summary>
    public DockingPosition DefaultDockingPosition
    {
      get
      {
        return DockingPosition.Bottom;
      }
    }

    /// <summary>
    /// Get description to display.
    /// </summary>
    public string Description
    {
      get
      {
        return this.Caption;
      }
    }

    /// <summary>
    /// IView implementation of IStandardCommands.
    /// </summary>
    /// <param name="commandGuid"></param>
    public void ExecuteStandardCommand(System.Guid commandGuid)
    {
    }

    /// <summary>
    /// Get or set the large icon of the view.
    /// </summary>
    public Icon LargeIcon
    {
      get
      {
        return this.SmallIcon;
      }
    }

    /// <summary>
    /// Get panes this IView might provide, or NULL.
    /// </summary>
    public Control[] Panes
    {
      get
      {
        return new Control[0];
      }
    }

    /// <summary>
    /// Get possible DockingPositions comma-separated.
    /// </summary>
    public DockingPosition PossibleDockingPositions
    {
      get
      {
        return DockingPosition.Top | DockingPosition.Bottom | DockingPosition.Left | DockingPosition.Right | DockingPosition.Float;
      }
    }

    /// <summary>
    /// Get ot set the small icon of the view.
    /// </summary>
    public Icon SmallIcon
    {
      get
      {
        return IconList.ALDARIO_Parameterlist_search;
      }
    }
    #endregion // IView Members
  }

  /// <summary>
  /// Factory for creation of Info Views
  /// </summary>
  [PELTELOR.ElreVia.Core.Components.TypeGuid("{BBD51775-58BD-4114-88DC-BF4BF0043344}")]
  class SearchResultsDisplayViewFactory : IViewFactory
  {
    /// <summary>
    /// Exists so the factory can report name, description and icons before Create is called; Create
    /// replaces it with the view actually handed out.
    /// </summary>
    private SearchResultsDisplayView _view = new SearchResultsDisplayView();

    #region IViewFactory Members

    /// <summary>
    /// Create a new IView instance from this factory. 
    /// </summary>
    /// <returns></returns>
    public IView Create()
    {
      _view = new SearchResultsDisplayView();
      return _view;
    }

    /// <summary>
    /// Get description to display.
    /// </summary>
    public string Description
    {
      get 
      {
        return _view.Description;
      }
    }

    /// <summary>
    /// Get or set the large icon of the view.
    /// </summary>
    public Icon LargeIcon
    {
      get 
      { 
        return _view.LargeIcon; 
      }
    }

    /// <summary>
    /// Get the view name to display (localize!).
    /// </summary>
    public string Name
    {
      get 
      {
        return _view.Name; 
      }
    }

    /// <summary>
    /// Get ot set the small icon of the view.
    /// </summary>
    public Icon SmallIcon
    {
      get 
      {
        return _view.SmallIcon;
      }
    }

    #endregion

  }
}
