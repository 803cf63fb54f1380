namespace ALDARIO.Search
{
    using Enums;
    using Interfaces;
    using Tree;

    #region Usings

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    #endregion
    /// <summary>
    /// Provides methods to find and select tree nodes with the help of a selection criteria and search options
    /// </summary>
    public class Searcher : IEnumerator<ITreeNodeSearchable>
    {
        private readonly RootTreeNode _rootTreeNode = new RootTreeNode();
        private string                _searchString = string.Empty;
        private SearchOptions         _searchOptions;
        private ITreeNodeSearchable   _current;
        private ITreeNode             _activePage;
        private bool                  _searchIsRunning;
        #region Constructor

        #endregion
        #region Getters / Setters

        /// <summary>
        /// Gets or sets the search options for the search process
        /// </summary>
        public SearchOptions SearchOptions
        {
            get { return _searchOptions; }
            set { _searchOptions = value; }
        }

        /// <summary>
        /// Gets or sets the search string to search for
        /// </summary>
        public string SearchString
        {
            get { return _searchString; }
            set { _searchString = value; }
        }

        /// <summary>
        /// Gets or sets the active page as the reference point for the search process
        /// </summary>
        public ITreeNode ActivePage
        {
            get { return _activePage; }
            set { _activePage = value; }
        }

        /// <summary>
        /// Gets a value indicating if the search is running
        /// </summary>
        public bool SearchIsRunning
        {
            get { return _searchIsRunning; }
        }
        #endregion
        #region Properties

        private RootTreeNode RootTreeNode
        {
            get { return _rootTreeNode; }
        }
        #endregion
        #region Interface IEnumerator<ITreeNodeSearchable>

        #region Dispose

        /// <summary>
        /// Releases all resources used by the instance
        /// </summary>
        public void Dispose()
        {
            this.Reset();
        }

        #endregion
        #region Current

        ITreeNodeSearchable IEnumerator<ITreeNodeSearchable>.Current
        {
            get { return this._current; }
        }

        /// <summary>
        /// Gets the current search result
        /// </summary>
        public object Current
        {
            get { return ((IEnumerator<ITreeNodeSearchable>)this).Current; }
        }

        #endregion
        #region MoveNext

        /// <summary>
        /// Advanced the enumerator to the next element
        /// </summary>
        /// <returns><c>true</c> if there is next element within the search criteria (optionally wrapped around), <c>false</c> otherwise</returns>
        public bool MoveNext()
        {
            if (this.RootTreeNode.Children.Count == 0)
            {
                return false;
            }

            ITreeNode searchInNode  = null;
            ITreeNode dummyNode     = null;

            // The reference point depends on whether a previous hit exists and whether it lies
            // inside the active page; the search then runs only within searchInNode.
            if (this.Current != null)
            {
                if (this.ActivePage != null)
                {
                    bool isActivePageParentOfCurrent = false;

                    // The cast reaches the explicit Current, which returns the same _current
                    // object typed as a tree node; includeNode true lets a hit that is the active
                    // page itself count as inside it.
                    foreach (ITreeNode node in ((IEnumerator<ITreeNode>) this).Current.GetAllParents(true))
                    {
                        if (node.Equals(this.ActivePage))
                        {
                            isActivePageParentOfCurrent = true;
                            break;
                        }
                    }

                    if (isActivePageParentOfCurrent)
                    {
                        searchInNode = this.ActivePage;
                        dummyNode    = ((IEnumerator<ITreeNode>)this).Current;
                    }
                    else
                    {
                        // A previous hit outside the active page is ignored and the search
                        // restarts from the page itself.
                        searchInNode = this.ActivePage;
                        dummyNode    = this.ActivePage;
                    }
                }
                else
                {
                    searchInNode = this.RootTreeNode;
                    dummyNode    = ((IEnumerator<ITreeNode>)this).Current;
                }
            }
            else
            {
                if (this.ActivePage != null)
                {
                    searchInNode = this.ActivePage;
                    dummyNode    = this.ActivePage;
                }
                else
                {
                    searchInNode = this.RootTreeNode;
                    dummyNode    = this.RootTreeNode;
                }
            }

            var currentNode = dummyNode;

            // When starting from the previous hit, one step is taken before testing so the same
            // hit is never returned twice in a row.
            if (dummyNode.Equals(this.Current))
            {
                if (this.SearchOptions.HasFlag(SearchOptions.SearchUp))
                    currentNode = TreeHelperInternal.GetPreviousNode(searchInNode, dummyNode);
                else
                    currentNode = TreeHelperInternal.GetNextNode(searchInNode, dummyNode);

                var o = currentNode as ITreeNodeSearchable;

                if (o != null && isSearchResult(o))
                {
                    this._current = o;
                    return true;
                }
            }

            // Stepping stops when the traversal returns null, that is on reaching the end of
            // searchInNode in the chosen direction.
            while (currentNode != null)
            {
                if (this.SearchOptions.HasFlag(SearchOptions.SearchUp))
                    currentNode = TreeHelperInternal.GetPreviousNode(searchInNode, currentNode);
                else
                    currentNode = TreeHelperInternal.GetNextNode(searchInNode, currentNode);

                var o = currentNode as ITreeNodeSearchable;

                if (o != null && isSearchResult(o))
                {
                    this._current = o;
                    return true;
                }
            }

            // Wrapping restarts at searchInNode and stops on reaching dummyNode again, so each
            // node is visited at most once per call and the loop cannot run forever.
            if (this.SearchOptions.HasFlag(SearchOptions.WrapAround))
            {
                currentNode = searchInNode;

                while (currentNode != null)
                {
                    // When dummyNode is searchInNode itself, this breaks at once, so wrapping adds
                    // nothing for a search that already started at the top of its scope.
                    if (currentNode.Equals(dummyNode))
                    {
                        break;
                    }

                    if (this.SearchOptions.HasFlag(SearchOptions.SearchUp))
                        currentNode = TreeHelperInternal.GetPreviousNode(searchInNode, currentNode);
                    else
                        currentNode = TreeHelperInternal.GetNextNode(searchInNode, currentNode);

                    var o = currentNode as ITreeNodeSearchable;

                    if (o != null && isSearchResult(o))
                    {
                        this._current = o;
                        return true;
                    }
                }
            }

            // No match anywhere in scope leaves _current unchanged, so a later call starts from
            // the same point.
            return false;
        }

        #endregion
        #region Reset

        /// <summary>
        /// Resets the enumerator to the first element
        /// </summary>
        public void Reset()
        {
            this._current = null;
        }

        #endregion

        #endregion
        #region Public methods

        #region AutoDetectCurrentlySelectedItem

        /// <summary>
        /// Automatically detects the currently selected tree node
        /// </summary>
        public void AutoDetectCurrentlySelectedItem()
        {
            // The root reports itself as selected, so this finds the first selected top-level node
            // and then the deepest selected searchable node under it.
            ITreeNode node = this.RootTreeNode.Children.Where(o => o.IsSelected()).FirstOrDefault();

            if (node != null)
            {
                var o = node.GetSubNodes(n => n.IsSelected() && n is ITreeNodeSearchable).LastOrDefault();

                if (o != null)
                {
                    this._current = (ITreeNodeSearchable)o;
                }
                else
                {
                    this._current = null;
                }
            }
            else
            {
                this._current = null;
            }
        }

        #endregion
        #region AutoDetectCurrentView

        /// <summary>
        /// Sets the active page to the deepest selected node not marked with
        /// NotUsableAsPageAttribute, or null when none is selected.
        /// </summary>
        public void AutoDetectCurrentView()
        {
            ITreeNode node = this.RootTreeNode.Children.Where(o => o.IsSelected()).FirstOrDefault();

            if (node != null)
            {
                node = node.GetSubNodes(n => n.IsSelected() && !Attribute.IsDefined(n.GetType(), typeof(Attributes.NotUsableAsPageAttribute))).LastOrDefault();

                if (node != null)
                {
                    this.ActivePage = node;
                }
                else
                {
                    this.ActivePage = null;
                }
            }
            else
            {
                this.ActivePage = null;
            }
        }
        #endregion
        #region Stop search

        /// <summary>
        /// Only clears the flag; nothing shown here sets it to true or reads it during MoveNext.
        /// </summary>
        public void StopSearch()
        {
            this._searchIsRunning = false;
        }

        #endregion

        #region Tree operations

        #region GetSubNodesForAllNodes

        /// <summary>
        /// Searches for sub nodes for all nodes of the root tree node
        /// </summary>
        /// <param name="match">The matching criteria to match with the sub nodes found</param>
        /// <returns>An array of sub nodes or an empty array</returns>
        public List<ITreeNode> GetSubNodesForAllNodes(Predicate<ITreeNode> match)
        {
            var result = new List<ITreeNode>();

            foreach (var node in this.RootTreeNode.Children)
            {
                result.AddRange(node.GetSubNodes(match));
            }

            return result;
        }
        #endregion
        #region AddNode

        /// <summary>
        /// Adds a child node to the sytem wide root node (only use for root child nodes)
        /// </summary>
        /// <param name="node">The child node to add to the root node</param>
        public void AddNode(ITreeNodeParentSettable node)
        {
            this.RootTreeNode.AddChildNode(node);
        }
        #endregion
        #region RemoveNode

        /// <summary>
        /// Removes a child node from the sytem wide root node (only use for root child nodes)
        /// </summary>
        /// <param name="node">The child node to remove from the root node</param>
        /// <returns></returns>
        public bool RemoveNode(ITreeNodeParentSettable node)
        {
            return this.RootTreeNode.RemoveChildNode(node);
        }
        #endregion
        #region RemoveAllNodes

        /// <summary>
        /// Removes all child nodes from the sytem wide root node;
        /// </summary>
        public void RemoveAllNodes()
        {
            this.RootTreeNode.RemoveAllChildNodes();
        }
        #endregion
        #region GetNode

        /// <summary>
        /// Gets the node at the specified position of the root node
        /// </summary>
        /// <param name="index">The position of the node to get</param>
        /// <returns>The node at the given position or <c>null</c> if the position was out of bounds</returns>
        public ITreeNode GetNode(int index)
        {
            if (index < 0 || index >= this.RootTreeNode.Children.Count)
                return null;

            return this.RootTreeNode.Children[index];
        }
        #endregion
        #region NodeCount
        
        /// <summary>
        /// Gets how many nodes exist as child nodes of the root node
        /// </summary>
        public int NodeCount
        {
            get { return this.RootTreeNode.Children.Count; }
        }
        #endregion
        
        #region SelectTreeNode
        
        /// <summary>
        /// Selects a searchable tree node like found by the search process
        /// </summary>
        /// <param name="treeNode">The node to select</param>
        public void SelectSearchableTreeNode(ITreeNodeSearchable treeNode)
        {
            // The last item from GetAllParents is the topmost ancestor, so the whole branch is
            // unselected before the found node and its parents are shown and selected.
            var parentNode = TreeHelperInternal.GetAllParents(treeNode, true).LastOrDefault();
            TreeHelperInternal.UnselectNodeRecursive(parentNode);
            TreeHelperInternal.SelectNodeRecursive(treeNode);
        }
        #endregion

        #endregion

        #endregion
        #region Private methods

        #region isSearchResult

        // Checks whether the node is a search result
        private bool isSearchResult(ITreeNodeSearchable treeNode)
        {
            // An empty or whitespace search string never matches, so a search with no text returns
            // no hits instead of every node.
            if (treeNode == null || string.IsNullOrWhiteSpace(this.SearchString))
            {
                return false;
            }

            foreach (string searchString in treeNode.SearchStrings)
            {
                bool isSearchResult = false;

                if (this.SearchOptions.HasFlag(SearchOptions.MatchWholeWord))
                {
                    if (this.SearchOptions.HasFlag(SearchOptions.MatchCase))
                    {
                        // Regex.Escape makes characters like "." or "(" literal; \b only matches
                        // at word-character boundaries, so a search string that starts or ends
                        // with punctuation may find nothing.
                        isSearchResult = Regex.IsMatch(searchString, @"\b" + Regex.Escape(this.SearchString) + @"\b");
                    }
                    else
                    {
                        isSearchResult = Regex.IsMatch(searchString, @"\b" + Regex.Escape(this.SearchString) + @"\b", RegexOptions.IgnoreCase);
                    }
                }
                else
                {
                    if (this.SearchOptions.HasFlag(SearchOptions.MatchCase))
                    {
                        isSearchResult = searchString.IndexOf(this.SearchString) > -1;
                    }
                    else
                    {
                        isSearchResult = searchString.IndexOf(this.SearchString, StringComparison.OrdinalIgnoreCase) > -1;
                    }
                }

                // The first matching string of the node is enough; the remaining strings are not
                // checked.
                if (isSearchResult)
                {
                    return isSearchResult;
                }
            }

            return false;
        }

        #endregion

        #endregion
    }
}
