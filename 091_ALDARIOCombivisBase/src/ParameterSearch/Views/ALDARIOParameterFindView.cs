/*
 * A dockable find panel that searches parameters in open parameter list and device editors. The
 * searcher holds one top node per open editor, and the frame and device editor events attached in
 * the constructor add or remove these nodes as editors open and close, keeping the page entries in
 * comboBoxRanges in step. On load the tree is built, the range list filled and stored settings
 * restored, and only then is the GUI state pushed into the searcher. Find Next and Find All copy
 * the GUI state into the searcher, run the search inside AsyncExecute, pass results back through
 * GUIThreadSync, and finish with StopSearch. Every input change is written straight to
 * OptionAccess.ParameterSearchOptions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Views; using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances; // was: using Engine = ...SystemInstances.Engine (a property of the class in the stand-in)

using ALDARIO.Combivis.Base.ParameterSearch.Adapters;
using ALDARIO.Combivis.Base.ParameterSearch.Utilities;
using ALDARIO.Combivis.Options.ParameterSearch;
using ALDARIO.Combivis.Base.DeviceEditor;
using ALDARIO.Combivis.Controls.Dialogs;
using ALDARIO.Combivis.Base.Properties;
using ALDARIO.Utilities;
using ALDARIO.Combivis.Options;
using ALDARIO.Combivis.Utilities;
using ALDARIO.Search;
using ALDARIO.Search.Interfaces;
using ALDARIO.Search.Enums;
using ALDARIO.Search.Tree;
using ALDARIO.Search.Attributes;

namespace ALDARIO.Combivis.Base.ParameterSearch.Views
{
    public partial class ALDARIOParameterFindView : UserControl, IView
    {
        /// <summary>
        /// Shows the full path of the chosen page on comboBoxRanges; set in
        /// comboBoxRanges_SelectedIndexChanged.
        /// </summary>
        private readonly ToolTip _toolTip = new ToolTip();

        /// <summary>
        /// Cap on remembered search terms, applied both when the history is loaded and in
        /// rearrageComboBoxSearchStringsItems.
        /// </summary>
        private const int MAX_LAST_SEARCH_RESULTS = 10;
        /// <summary>
        /// Positions of the three entries InitializeComponent adds to comboBoxSearchFields; the
        /// option store keeps one flag per position.
        /// </summary>
        private const int INDEX_SEARCHFIELD_PARAMETERNAME = 0;
        private const int INDEX_SEARCHFIELD_IDText = 1;
        private const int INDEX_SEARCHFIELD_ADDRESS = 2;
        /// <summary>
        /// Fixed first positions in comboBoxRanges as filled by fillComboBoxPages: 0 is the current
        /// view entry, 1 the all editors entry, 2 a separator, and pages follow from 3 on.
        /// </summary>
        private const int INDEX_RANGE_CURRENT_VIEW = 0;
        private const int INDEX_RANGE_ALL = 1;

        /// <summary>
        /// Holds one top node per open searchable editor plus the search string, options and active
        /// page; every search goes through it.
        /// </summary>
        private Searcher _searcher = new Searcher();
        /// <summary>
        /// Decides which tree nodes appear as range entries; set by initPageFilter.
        /// </summary>
        private Predicate<ITreeNode> _mainPageFilter;

        /// <summary>
        /// Result list opened by Find All, kept so that nodes of a closed editor can be removed
        /// from it later.
        /// </summary>
        private SearchResultsDisplayView _searchResultsDisplayView;
        /// <summary>
        /// Identifies the results view passed to Engine.Frame.OpenView.
        /// </summary>
        private static readonly Guid GUID_SEARCHRESULTSDISPLAYVIEW = new Guid("{BBD51775-58BD-4114-88DC-BF4BF0043344}");

        /// <summary>
        /// Checked by the Find All loop before each MoveNext; StopSearch clears it, so Abort ends
        /// that loop at its next check.
        /// </summary>
        private bool _searchIsRunning;


        public ALDARIOParameterFindView()
        {
            InitializeComponent();

            // Must run before Load, because fillComboBoxPages and addEditorToPageList both use
            // _mainPageFilter.
            initPageFilter();

            //register event handlers
            ((IFrame2)Engine.Frame).ViewOpened += new ViewEventHandler(Frame_ViewOpened);
            ((IFrame2)Engine.Frame).ViewClosed += new ViewEventHandler(Frame_ViewClosed);
            // The static device editor event is separate from the frame events, so device editors
            // are tracked through it rather than through Frame_ViewOpened.
            ALDARIODeviceEditor.ALDARIODeviceEditorOpenedOrClosed += ALDARIODeviceEditor_OpenedOrClosed;      
        }

        private void initPageFilter()
        {
            // A node qualifies as a range entry when it has children, its type lacks
            // NotUsableAsPageAttribute and its caption is visible; the three checks are combined
            // with PredicateHelper.And.
            _mainPageFilter = 
                PredicateHelper<ITreeNode>.And(TreeNodeIsNoLeaf, TreeNodeIsUsableAsPage, TreeNodeIsCaptionVisible);
        }

        private void ALDARIOParameterFindView_Load(object sender, EventArgs e)
        {
            // The tree must be rebuilt before fillComboBoxPages lists its pages, and the searcher
            // is updated last so it picks up the restored text, options and range. Setting
            // SelectedIndex and Checked during these steps raises the change handlers, which write
            // the same values back to the option store.
            rebuildSearcherTree();
            fillComboBoxPages();
            loadSettingsFromOptionStore();
            updateSearcherSettingsAccordingToGuiSettings();
        }

        #region IView implementation
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // No standard commands are handled: this returns false for every guid, and
            // ExecuteStandardCommand does nothing.
            return false;
        }

        public string Caption
        {
            get { return Resources.rsParameterSearchCaption; }
        }

        public Control Control
        {
            get { return this; }
        }

        public DockingPosition DefaultDockingPosition
        {
            // Opens docked on the left; PossibleDockingPositions also allows every other side and
            // floating.
            get { return DockingPosition.Left; }
        }

        public string Description
        {
            get { return Caption; }
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {

        }

        public Icon LargeIcon
        {
            // Both icon sizes use the same icon.
            get { return SmallIcon; }
        }

        public Control[] Panes
        {
            // The view has no extra panes.
            get { return new Control[] { }; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Bottom | DockingPosition.Left | DockingPosition.Right | DockingPosition.Top | DockingPosition.Floating; }
        }

        public Icon SmallIcon
        {
            get { return ALDARIO.Utilities.Icons.IconList.ALDARIO_Parameterlist_search; }
        }

        #endregion IView implementation

        #region class property callbacks
        private static bool TreeNodeIsNoLeaf(ITreeNode node)
        {
            // Null safe; a node whose child list is null or empty counts as a leaf and is not
            // offered as a page.
            return node != null && node.Children != null && node.Children.Count > 0;
        }

        private static bool TreeNodeIsUsableAsPage(ITreeNode node)
        {
            // Attribute.IsDefined on a type also looks at its base classes, so a node whose base
            // type carries NotUsableAsPageAttribute is excluded as well.
            return node != null && !Attribute.IsDefined(node.GetType(), typeof(NotUsableAsPageAttribute));
        }

        private static bool TreeNodeIsCaptionVisible(ITreeNode node)
        {
            return node != null && node.IsCaptionVisible;
        }
        #endregion class property callbacks

        #region Form callbacks
        private void comboBoxSearchTerms_Enter(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            // Selecting all text on entry lets a new term replace the old one simply by typing.
            cb.SelectAll();
        }

        private void comboBoxSearchTerms_Leave(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            // Select(0, 0) removes the highlight when focus leaves the box.
            cb.Select(0, 0);
        }

        private void comboBoxSearchTerms_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Return runs exactly the same path as clicking Find Next.
                buttonFindNext.PerformClick();
            }
        }

        private void comboBoxSearchFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every change of the field is stored at once.
            saveSearchFieldsToOptionStore();
        }

        private void buttonFindNext_Click(object sender, EventArgs e)
        {
            // The term is moved to the top of the history and saved before the searcher reads
            // comboBoxSearchTerms.Text, so the history and the search use the same term.
            rearrageComboBoxSearchStringsItems();
            saveSearchStringsToOptionStore();
            updateSearcherSettingsAccordingToGuiSettings();

            //check if search on current editor/page has been selected but user is not in a searchable editor page
            if (comboBoxRanges.SelectedIndex == INDEX_RANGE_CURRENT_VIEW && !isCurrentViewAParameterSearchableEditor())
            {
                // Reached when the range is the current view but the active page set by
                // updateSearcherSettingsAccordingToGuiSettings is not an editor type; the user
                // either cancels or widens the search to all editors.
                if (ALDARIODialogs.Show(ALDARIODialogType.OkCancel, Resources.rsParameterSearchCannotBeAppliedToCurrentView + "\r\n\r\n" + Resources.rsApplyParameterSearchOnAllOpenEditors) != ALDARIODialogResult.Ok)
                {
                    return; //do not perform search
                }
                else
                {
                    // A null ActivePage matches the all editors entry, whose ListItemITreeNode
                    // also carries a null value.
                    _searcher.ActivePage = null; //switch search range to "all"
                }
            }

            // Called before each Find Next, whereas Find All calls Reset instead.
            _searcher.AutoDetectCurrentlySelectedItem();

            // Shows the abort panel and disables the inputs until StopSearch runs.
            startSearch();

            this.AsyncExecute(() =>
            {
                var message = String.Empty;

                // MoveNext runs inside AsyncExecute; only selecting the hit is handed to the GUI
                // thread.
                if (_searcher.MoveNext())
                {
                    ITreeNodeSearchable searchResult = ((IEnumerator<ITreeNodeSearchable>)_searcher).Current;

                    this.GUIThreadSync(() =>
                    {
                        _searcher.SelectSearchableTreeNode(searchResult);
                    });
                }
                else
                {
                    this.GUIThread(() =>
                    {
                        message = Resources.rsNoMoreItemsFound;
                    });
                }

                // StopSearch runs whether or not a hit was found, and the info message appears
                // only when the message text was set.
                this.GUIThreadSync(() =>
                {
                    StopSearch();

                    if (!String.IsNullOrEmpty(message))
                    {
                        ALDARIODialogs.ShowMessage(message, ALDARIODialogImage.Info);
                    }
                });
            });
        }

        private void buttonFindAll_Click(object sender, EventArgs e)
        {
            // Set first because the background loop below stops as soon as this flag is false.
            _searchIsRunning = true;

            rearrageComboBoxSearchStringsItems();
            saveSearchStringsToOptionStore();
            updateSearcherSettingsAccordingToGuiSettings();

            //check if search on current editor/page has been selected but user is not in a searchable editor page
            if (comboBoxRanges.SelectedIndex == INDEX_RANGE_CURRENT_VIEW && !isCurrentViewAParameterSearchableEditor())
            {
                if (ALDARIODialogs.Show(ALDARIODialogType.OkCancel, Resources.rsParameterSearchCannotBeAppliedToCurrentView + "\r\n\r\n" + Resources.rsApplyParameterSearchOnAllOpenEditors) != ALDARIODialogResult.Ok)
                {
                    return; //do not perform search
                }
                else
                {
                    _searcher.ActivePage = null; //switch search range to "all"
                }
            }

            startSearch();
            
            // The results view gets a back reference to this panel and the current term, and its
            // old results are cleared before the new run.
            _searchResultsDisplayView = (SearchResultsDisplayView)Engine.Frame.OpenView(GUID_SEARCHRESULTSDISPLAYVIEW, null);
            _searchResultsDisplayView.ALDARIOParameterFindView = this;
            _searchResultsDisplayView.SearchString = _searcher.SearchString;
            _searchResultsDisplayView.RemoveAllNodes();

            // Starts the enumeration from the beginning, unlike Find Next.
            _searcher.Reset();

            //do not search selected items, allow user to abort and wrap around
            if (_searcher.SearchOptions.HasFlag(SearchOptions.SearchUp))
            {
                // XOR clears the flag only because HasFlag was checked first. Example: MatchCase |
                // SearchUp | WrapAround becomes MatchCase after both steps, so the walk runs in
                // one direction and never loops back to its start. The check boxes are left
                // untouched and read again when the search ends.
                _searcher.SearchOptions = _searcher.SearchOptions ^ SearchOptions.SearchUp;
            }
            if (_searcher.SearchOptions.HasFlag(SearchOptions.WrapAround))
            {
                _searcher.SearchOptions = _searcher.SearchOptions ^ SearchOptions.WrapAround;
            }
            
            this.AsyncExecute(() =>
            {
                // Ends when the searcher has no more hits or Abort has cleared _searchIsRunning;
                // each hit is added on the GUI thread before the next MoveNext.
                while (_searchIsRunning && _searcher.MoveNext())
                {
                    var searchResult = ((IEnumerator<ITreeNode>)_searcher).Current;

                    this.GUIThreadSync(() =>
                    {
                        _searchResultsDisplayView.AddSearchResult(searchResult);
                    });
                }

                this.GUIThread(() =>
                {
                    StopSearch();
                    // Reading the check boxes again brings back the SearchUp and WrapAround flags
                    // cleared above.
                    updateSearcherSettingsAccordingToGuiSettings(); //restore settings
                });
            });
        }

        private void buttonAbort_Click(object sender, EventArgs e)
        {
            // StopSearch clears _searchIsRunning and also calls _searcher.StopSearch.
            StopSearch();
        }

        private void checkBoxSearchOptions_CheckedChanged(object sender, EventArgs e)
        {
            // Shared by all four check boxes; it stores the whole option set, not only the box
            // that changed.
            saveSearchOptionsToOptionStore();
        }
        
        private void comboBoxRanges_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only page entries and the all editors entry are ListItemITreeNode; the current view
            // entry and the separator get an empty tool tip.
            if (comboBoxRanges.SelectedItem is ListItemITreeNode)
            {
                _toolTip.SetToolTip(comboBoxRanges, ParameterSearchViewHelper.FormatTreeNodeAsPath(((ListItemITreeNode)comboBoxRanges.SelectedItem).Value, true));
            }
            else
            {
                _toolTip.SetToolTip(comboBoxRanges, String.Empty);
            }

            saveRangeToOptionStore();
            // Selecting the separator disables Find Next and Find All.
            updateButtonStates();
        }
        #endregion Form callbacks

        #region ElreVia callbacks

        private void Frame_ViewOpened(object sender, ViewEventArgs e)
        {
            //add opened editors
            if (e.View is IEditorView)
            {
                IEditor editor = ((IEditorView)e.View).Editor;
                
                // addEditor turns true when a node for the same parameter list editor already
                // exists, so a node is added only for an editor not yet in the searcher, and its
                // pages are then appended to the range list.
                if (editor is Combivis.Base.ParameterList.Editor.ALDARIOParameterListEditor)  //parameter list
                {
                    ITreeNodeParentSettable editorNode = new TreeNodeALDARIOParameterListEditor(((Combivis.Base.ParameterList.Editor.ALDARIOParameterListEditor)editor).ParameterListModel);

                    //there should be no editor with same ParameterListEditor in the tree nodes so add it
                    bool addEditor = false;
                    for (int i = 0; i < _searcher.NodeCount; ++i)
                    {
                        ITreeNode currentNode = _searcher.GetNode(i);

                        // The opened editor is compared with the editor reached through the node's
                        // ParameterListModel.
                        if ((currentNode is TreeNodeALDARIOParameterListEditor) && editor.Equals(((TreeNodeALDARIOParameterListEditor)currentNode).ParameterListModel.ParameterListEditor))
                        {
                            addEditor = true;
                            break;
                        }
                    }

                    if (!addEditor)
                    {
                        _searcher.AddNode(editorNode);
                        addEditorToPageList(editorNode);

                        updateButtonStates();
                    }                  
                }
            }
        }

        private void Frame_ViewClosed(object sender, ViewEventArgs e)
        {            
            //remove closed editors
            if (e.View is IEditorView)
            {
                IEditor editor = ((IEditorView)e.View).Editor;

                if (editor is Combivis.Base.ParameterList.Editor.ALDARIOParameterListEditor)  //parameter list
                {
                    // The node is searched by the same editor comparison as in Frame_ViewOpened.
                    TreeNodeALDARIOParameterListEditor nodeShouldBeRemved = null;
                    
                    for (int i = 0; i < _searcher.NodeCount; ++i)
                    {
                        ITreeNode currentNode = _searcher.GetNode(i);

                        if ((currentNode is TreeNodeALDARIOParameterListEditor) && editor.Equals(((TreeNodeALDARIOParameterListEditor)currentNode).ParameterListModel.ParameterListEditor))
                        {
                            nodeShouldBeRemved = (TreeNodeALDARIOParameterListEditor)currentNode;
                            break;
                        }
                    }

                    if (nodeShouldBeRemved != null)
                    {
                        // Range entries and results are cleared only when RemoveNode reports
                        // success.
                        if (_searcher.RemoveNode(nodeShouldBeRemved))
                        {
                            // Passing true also drops range entries whose page lies below the
                            // removed editor node.
                            removeNodes(new List<ITreeNode> { nodeShouldBeRemved }, true);
                            removeAllNodesFromSearchResultsDisplay(new List<ITreeNode> { (ITreeNode)nodeShouldBeRemved });

                            updateButtonStates();
                        }
                    }
                }
            }
        }
      
        private void ALDARIODeviceEditor_OpenedOrClosed(object sender, EventArgsIDeviceEditorFrame e)
        {
            // A null NewDeviceEditorFrame means the device editor was closed; both branches mirror
            // Frame_ViewOpened and Frame_ViewClosed, matching nodes by
            // TreeNodeALDARIODeviceEditor.Editor.
            if (e.NewDeviceEditorFrame != null) //event - editor has been opened
            {
                ITreeNodeParentSettable editorNode = new TreeNodeALDARIODeviceEditor(e.DeviceEditor);

                //there should be no editor with same DevEditorFrame in the tree nodes so add it
                bool addEditor = false;
                for (int i = 0; i < _searcher.NodeCount; ++i)
                {
                    ITreeNode currentNode = _searcher.GetNode(i);

                    // A null DeviceEditor never matches, so on open a node is still added, and on
                    // close nothing is removed.
                    if ((currentNode is TreeNodeALDARIODeviceEditor) && e.DeviceEditor != null && e.DeviceEditor.Equals(((TreeNodeALDARIODeviceEditor)currentNode).Editor))
                    {
                        addEditor = true;
                        break;
                    }
                }

                if (!addEditor)
                {
                    _searcher.AddNode(editorNode);
                    addEditorToPageList(editorNode);

                    updateButtonStates();
                }
            }
            else //event - editor has been closed
            {
                TreeNodeALDARIODeviceEditor nodeShouldBeRemved = null;

                //find editor in tree nodes
                for (int i = 0; i < _searcher.NodeCount; ++i)
                {
                    ITreeNode currentNode = _searcher.GetNode(i);

                    if ((currentNode is TreeNodeALDARIODeviceEditor) && e.DeviceEditor != null && e.DeviceEditor.Equals(((TreeNodeALDARIODeviceEditor)currentNode).Editor))
                    {
                        nodeShouldBeRemved = (TreeNodeALDARIODeviceEditor)currentNode;
                        break;
                    }
                }

                if (nodeShouldBeRemved != null)
                {
                    if (_searcher.RemoveNode(nodeShouldBeRemved))
                    {
                        removeNodes(new List<ITreeNode> { nodeShouldBeRemved }, true);
                        removeAllNodesFromSearchResultsDisplay(new List<ITreeNode> { (ITreeNode)nodeShouldBeRemved });

                        updateButtonStates();
                    }
                }
            }
        }
        #endregion ElreVia callbacks

        #region object methods and functions

        private void addEditorToPageList(ITreeNode editor)
        {
            // Pages of a newly opened editor go to the end of comboBoxRanges, so the fixed entries
            // at positions 0 to 2 keep their indexes.
            List<ListItemITreeNode> tmpListItems = TreeHelper.GetSubNodes(editor, _mainPageFilter).ToList().ConvertAll(o => new ListItemITreeNode(o, ParameterSearchViewHelper.FormatTreeNodeAsPath(o, false)));
            comboBoxRanges.Items.AddRange(tmpListItems.ToArray());
        }

        /// <summary>
        /// Removes a list of nodes from the comboBoxRanges.
        /// </summary>
        /// <param name="nodesToRemove">List of treenodes that should be removed.</param>
        /// <param name="searchParents">True: items whose parents contain one of the nodes
        /// are also removed from the comboBoxRanges.</param>
        private void removeNodes(List<ITreeNode> nodesToRemove, bool searchParents)
        {
            // Example: removing editor node E with searchParents true drops every page entry whose
            // node is E or has E among its parents. The all editors entry has a null value, gets
            // an empty list and is never removed.
            List<ListItemITreeNode> itemsToRemove = new List<ListItemITreeNode>();
            foreach (var item in nodesToRemove)
            {
                foreach (var item2 in comboBoxRanges.Items.OfType<ListItemITreeNode>())
                {
                    List<ITreeNode> tmpINodeList = new List<ITreeNode>();
                    if (item2.Value != null)
                    {
                        tmpINodeList.Add(item2.Value);
                        if (searchParents)
                        {
                            tmpINodeList.AddRange(TreeHelper.GetAllParents(item2.Value, false));
                        }
                    }
                    foreach (var item3 in tmpINodeList)
                    {
                        if (item3.Equals(item))
                        {
                            itemsToRemove.Add(item2);
                        }
                    }
                }
            }
            // Items are removed only after the scan, so comboBoxRanges.Items is not changed while
            // it is being enumerated.
            foreach (var item in itemsToRemove)
            {
                comboBoxRanges.Items.Remove(item);
            }
            // If the selected entry was removed, the range falls back to the current view.
            if (comboBoxRanges.SelectedIndex == -1)
            {
                comboBoxRanges.SelectedIndex = INDEX_RANGE_CURRENT_VIEW;
            }
        }

        private void removeAllNodesFromSearchResultsDisplay(List<ITreeNode> nodesToRemove)
        {
            // Does nothing until Find All has opened the results view.
            if (_searchResultsDisplayView != null)
            {
                _searchResultsDisplayView.RemoveNodes(nodesToRemove, true);
            }
        }

        private void rebuildSearcherTree()
        {
            // Starting from an empty searcher keeps a repeated load from adding duplicate editor
            // nodes.
            _searcher.RemoveAllNodes();

            //add all open searchable editors as top nodes
            foreach (var openEditor in getAllOpenParameterSearchableEditors())
            {
                _searcher.AddNode(openEditor);
            }
        }

        private List<ITreeNodeParentSettable> getAllOpenParameterSearchableEditors()
        {
            List<ITreeNodeParentSettable> openEditors = new List<ITreeNodeParentSettable>();

            // Parameter list editors are tested first; any other editor becomes a device editor
            // node only when TryGetIEditorAsAldarioDeviceEditor succeeds, and all other editors
            // are skipped.
            foreach (IEditor editor in Engine.EditorManager.GetEditors())
            {
                //only type "ALDARIOParameterListEditor" & "ALDARIODeviceEditor" are searchable
                if (editor is Combivis.Base.ParameterList.Editor.ALDARIOParameterListEditor)
                {
                    openEditors.Add(new TreeNodeALDARIOParameterListEditor(((editor as Combivis.Base.ParameterList.Editor.ALDARIOParameterListEditor).ParameterListModel)));
                }
                else if (ParameterSearchViewHelper.TryGetIEditorAsAldarioDeviceEditor(editor, out ALDARIODeviceEditor aldarioDevEditor))
                {
                    openEditors.Add(new TreeNodeALDARIODeviceEditor(aldarioDevEditor));
                }
            }

            return openEditors;
        }

        private void fillComboBoxPages()
        {
            // Clearing drops the two items set in InitializeComponent; the three fixed entries are
            // then added in the order the INDEX_RANGE constants expect.
            comboBoxRanges.Items.Clear();

            comboBoxRanges.Items.Add(new ListItemCurrentPage()); //INDEX_RANGE_CURRENT_VIEW
            comboBoxRanges.Items.Add(new ListItemITreeNode(null, Resources.rsAngleBracketsAllOpenEditors)); //INDEX_RANGE_ALL
            comboBoxRanges.Items.Add(new ListItemSeparator());

            // One entry for each node below any top node that passes _mainPageFilter, labelled
            // with its path.
            List<ListItemITreeNode> pageList = _searcher.GetSubNodesForAllNodes(_mainPageFilter).ConvertAll(o => new ListItemITreeNode(o, ParameterSearchViewHelper.FormatTreeNodeAsPath(o, false)));
            comboBoxRanges.Items.AddRange(pageList.ToArray());
                       
            loadSearchRangeFromOptionStore();

            //init searchrange with current view if selection is empty
            if (comboBoxRanges.SelectedIndex == -1)
            {
                comboBoxRanges.SelectedIndex = INDEX_RANGE_CURRENT_VIEW;
            }

            // Buttons stay disabled while the searcher has no nodes or the separator is selected.
            updateButtonStates();
        }

        private void loadSettingsFromOptionStore()
        {
            loadSearchStringsFromOptionStore();
            loadSearchFieldsFromOptionStore();
            loadSearchOptionsFromOptionStore();
            // This also runs inside fillComboBoxPages; calling it again only reapplies the same
            // stored range.
            loadSearchRangeFromOptionStore();
        }

        private void loadSearchStringsFromOptionStore()
        {
            comboBoxSearchTerms.Items.Clear();

            // The history is stored as an XML serialized string array.
            String serializedStrings = OptionAccess.ParameterSearchOptions.SearchStringsXMLSerialized;

            try
            {
                // Any failure to deserialize is swallowed and leaves the list empty; at most
                // MAX_LAST_SEARCH_RESULTS terms are taken.
                var searchStrings = ALDARIOAlgorithms.XMLDeserializeString<String[]>(serializedStrings);
                comboBoxSearchTerms.Items.AddRange(searchStrings.Take(MAX_LAST_SEARCH_RESULTS).ToArray());
            }
            catch (Exception) { }

            if (comboBoxSearchTerms.Items.Count > 0)
            {
                comboBoxSearchTerms.SelectedIndex = 0;    //shows saved entries in selection
                comboBoxSearchTerms.Select(0, 0);         //no unwanted search value selection
            }
        }

        private void loadSearchFieldsFromOptionStore()
        {
            // Address takes precedence over IDText, and parameter name is used when neither flag
            // is set.
            if (OptionAccess.ParameterSearchOptions.AddressSearchFieldActive == true)
            {
                comboBoxSearchFields.SelectedIndex = INDEX_SEARCHFIELD_ADDRESS;
            }
            else if(OptionAccess.ParameterSearchOptions.IDTextSearchFieldActive == true)
            {
                comboBoxSearchFields.SelectedIndex = INDEX_SEARCHFIELD_IDText;
            }
            else //INDEX_SEARCHFIELD_PARAMETERNAME is default
            {
                comboBoxSearchFields.SelectedIndex = INDEX_SEARCHFIELD_PARAMETERNAME;
            }
        }

        private void loadSearchOptionsFromOptionStore()
        {
            SearchOptions searchOptions = SearchOptions.None;

            try
            {
                // If reading or casting fails, the options stay None and all four boxes end up
                // unchecked. Each Checked change fires checkBoxSearchOptions_CheckedChanged, which
                // saves the partly restored set, and the last change saves the full set again.
                searchOptions = (SearchOptions)OptionAccess.ParameterSearchOptions.SearchOptions;
            }
            catch (Exception) { }

            setCheckBoxesCheckedStatesAccordingToSearchOptions(searchOptions);
        }

        private void loadSearchRangeFromOptionStore()
        {
            // At least two entries are needed so that INDEX_RANGE_ALL exists. A stored
            // SelectedItem range also falls to the current view, because only All is mapped.
            if(comboBoxRanges.Items.Count > 1)
            {
                switch (OptionAccess.ParameterSearchOptions.SearchRange)
                {
                    case ParameterSearchRange.All:
                        comboBoxRanges.SelectedIndex = INDEX_RANGE_ALL;
                        break;

                    default:
                        comboBoxRanges.SelectedIndex = INDEX_RANGE_CURRENT_VIEW;
                        break;
                }
            }
        }

        private void saveSettingsToOptionStore()
        {
            // Writes the same four groups, in the same order, that loadSettingsFromOptionStore
            // reads.
            saveSearchStringsToOptionStore();
            saveSearchFieldsToOptionStore();
            saveSearchOptionsToOptionStore();
            saveRangeToOptionStore();
        }

        private void saveSearchStringsToOptionStore()
        {
            // Cast<String> expects every item to be a string, which holds because items come only
            // from the stored array and from rearrageComboBoxSearchStringsItems.
            String[] searchStrings = comboBoxSearchTerms.Items.Cast<String>().ToArray();
            OptionAccess.ParameterSearchOptions.SearchStringsXMLSerialized = ALDARIOAlgorithms.XMLSerializeToString(searchStrings, true);
        }

        private void saveSearchFieldsToOptionStore()
        {
            // Exactly one flag is true for an index from 0 to 2; with no selection (-1) all three
            // are false.
            OptionAccess.ParameterSearchOptions.AddressSearchFieldActive = ((comboBoxSearchFields.SelectedIndex == INDEX_SEARCHFIELD_ADDRESS) ? true : false);
            OptionAccess.ParameterSearchOptions.IDTextSearchFieldActive = ((comboBoxSearchFields.SelectedIndex == INDEX_SEARCHFIELD_IDText) ? true : false);
            OptionAccess.ParameterSearchOptions.ParameterNameSearchFieldActive = ((comboBoxSearchFields.SelectedIndex == INDEX_SEARCHFIELD_PARAMETERNAME) ? true : false);
        }

        private void saveSearchOptionsToOptionStore()
        {
            SearchOptions searchOptions = getSearchOptionsAccordingToCheckBoxesCheckedStates();
            OptionAccess.ParameterSearchOptions.SearchOptions = ((int)searchOptions);
        }

        private void saveRangeToOptionStore()
        {
            // The separator is stored as the current view.
            if (comboBoxRanges.SelectedItem is ListItemCurrentPage || comboBoxRanges.SelectedItem is ListItemSeparator)
            {
                OptionAccess.ParameterSearchOptions.SearchRange = ParameterSearchRange.CurrentView;
            }
            else
            {
                // Any page entry from position 3 on is stored as SelectedItem; the page itself is
                // not stored, so loading turns it back into the current view.
                OptionAccess.ParameterSearchOptions.SearchRange = comboBoxRanges.SelectedIndex == INDEX_RANGE_ALL ?
                    ParameterSearchRange.All : ParameterSearchRange.SelectedItem;
            }
        }

        private void updateSearcherSettingsAccordingToGuiSettings()
        {
            //get and set search string
            _searcher.SearchString = comboBoxSearchTerms.Text;

            //get and set search options
            _searcher.SearchOptions = getSearchOptionsAccordingToCheckBoxesCheckedStates();

            //get and set selected page
            object selectedItem = comboBoxRanges.SelectedItem;

            if (selectedItem is ListItemCurrentPage) //current view selected
            {
                // For the current view the searcher detects the active page itself; the all
                // editors entry sets ActivePage to null, and with the separator selected the
                // previous ActivePage is kept.
                _searcher.AutoDetectCurrentView();
            }
            else if (selectedItem is ListItemITreeNode) //item from treeview selected
            {
                _searcher.ActivePage = ((ListItemITreeNode)selectedItem).Value;
            }
        }

        private SearchOptions getSearchOptionsAccordingToCheckBoxesCheckedStates()
        {
            // Example: Match case and Wrap around checked gives MatchCase | WrapAround.
            SearchOptions searchOptions = SearchOptions.None;

            if (checkBoxMatchCase.Checked == true)
            {
                searchOptions |= SearchOptions.MatchCase;
            }
            if (checkBoxMatchWholeWord.Checked == true)
            {
                searchOptions |= SearchOptions.MatchWholeWord;
            }
            if (checkBoxSearchUp.Checked == true)
            {
                searchOptions |= SearchOptions.SearchUp;
            }
            if (checkBoxWrapAround.Checked == true)
            {
                searchOptions |= SearchOptions.WrapAround;
            }

            return searchOptions;
        }

        private void setCheckBoxesCheckedStatesAccordingToSearchOptions(SearchOptions searchOptions)
        {
            // Inverse of getSearchOptionsAccordingToCheckBoxesCheckedStates, so saving and loading
            // round-trip the four flags.
            checkBoxMatchCase.Checked = searchOptions.HasFlag(SearchOptions.MatchCase);
            checkBoxMatchWholeWord.Checked = searchOptions.HasFlag(SearchOptions.MatchWholeWord);
            checkBoxSearchUp.Checked = searchOptions.HasFlag(SearchOptions.SearchUp);
            checkBoxWrapAround.Checked = searchOptions.HasFlag(SearchOptions.WrapAround);
        }

        /// <summary>
        /// Rearrages comboBoxSearchStrings.Items so that the current search string is on top.
        /// Max number of strings is <see cref="MAX_LAST_SEARCH_RESULTS"/>.
        /// </summary>
        private void rearrageComboBoxSearchStringsItems()
        {
            String searchString = comboBoxSearchTerms.Text;

            // Blank or whitespace-only text leaves the history unchanged.
            if (String.IsNullOrWhiteSpace(searchString))
            {
                return; //set no search strings
            }

            // check if search string exists already in comboBoxSearchStrings
            int indexOfExistingString = -1;

            for (int i = 0; i < comboBoxSearchTerms.Items.Count; ++i)
            {
                // Compared ignoring case. Example: items ["abc", "Foo"] and text "foo" remove
                // index 1 and insert "foo" at 0, giving ["foo", "abc"], so the spelling just typed
                // replaces the old one.
                if (searchString.Equals((String)comboBoxSearchTerms.Items[i], StringComparison.OrdinalIgnoreCase))
                {
                    indexOfExistingString = i;
                    break;
                }
            }

            if (indexOfExistingString > -1)
            {
                comboBoxSearchTerms.Items.RemoveAt(indexOfExistingString); //remove entry to move it to top
            }
            else if (comboBoxSearchTerms.Items.Count >= MAX_LAST_SEARCH_RESULTS) //add searchString if not existing and max items is reached
            {
                // Only a new term needs room; a term that is moved keeps the count. With 10 items
                // and a new term, the last one is dropped and the count stays at 10.
                comboBoxSearchTerms.Items.RemoveAt(comboBoxSearchTerms.Items.Count - 1); //remove last
            }

            comboBoxSearchTerms.Items.Insert(0, searchString); //add or move searchString to top
            comboBoxSearchTerms.SelectedIndex = 0;
        }

        private void startSearch()
        {
            // The abort button is not among the disabled inputs, so it stays usable while the
            // search runs.
            panelAbort.Visible = true;
            circularProgressIndicatorSearchRunning.Start();
            disableGuiElements();
        }

        public void StopSearch()
        {
            // Public, and also the final step of both searches and of Abort.
            _searchIsRunning = false;
            _searcher.StopSearch();
            circularProgressIndicatorSearchRunning.Stop();
            panelAbort.Visible = false;
            enableGuiElements();
        }

        private void disableGuiElements()
        {
            enableOrDisableGuiElements(false);
        }

        private void enableGuiElements()
        {
            enableOrDisableGuiElements(true);
        }

        private void enableOrDisableGuiElements(bool enabled)
        {
            buttonFindNext.Enabled = enabled;
            buttonFindAll.Enabled = enabled;
            comboBoxSearchTerms.Enabled = enabled;
            comboBoxSearchFields.Enabled = enabled;
            checkBoxMatchCase.Enabled = enabled;
            checkBoxMatchWholeWord.Enabled = enabled;
            checkBoxSearchUp.Enabled = enabled;
            checkBoxWrapAround.Enabled = enabled;
            comboBoxRanges.Enabled = enabled;
        }

        public void SelectSearchResult(ITreeNodeSearchable node)
        {
            // Selects a given result through the searcher without changing any search state.
            _searcher.SelectSearchableTreeNode(node);
        }

        private void updateButtonStates()
        {
            // Example: with editor nodes present and a page selected, both buttons are enabled;
            // with no open editors, both are disabled.
            bool itemsAdded = comboBoxRanges.SelectedItem is ListItemSeparator;
            bool searchableObjectExist = _searcher.NodeCount > 0;
            buttonFindNext.Enabled = !itemsAdded & searchableObjectExist;
            buttonFindAll.Enabled = !itemsAdded & searchableObjectExist;
        }

        private bool isCurrentViewAParameterSearchableEditor()
        {
            // Reads the page the searcher holds after
            // updateSearcherSettingsAccordingToGuiSettings; besides whole editors, a parameter
            // list editor page also counts as searchable.
            return (_searcher.ActivePage is TreeNodeALDARIOParameterListEditor
                || _searcher.ActivePage is TreeNodeALDARIODeviceEditor
                || _searcher.ActivePage is TreeNodeALDARIOParamListEditorPage);
        }

        #endregion object methods and functions
    }
}
