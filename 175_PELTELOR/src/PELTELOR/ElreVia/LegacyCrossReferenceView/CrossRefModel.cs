/*
 * Holds and orders the rows of the legacy cross-reference list. CrossRefModel is a tree-table
 * model whose root rows, the children of its Sentinel, are CrossRefNode objects shown in eight
 * localized columns. It replaces the whole row set at once, marks one row as activated and sorts
 * on a chosen column with CrossRefColumnComparer. It also prints itself through the environment's
 * print engine under a temporary caption. CrossRefComparer gives the default order: by POU, or by
 * variable and then POU when wildcards are on. In both comparers, rows that tie on POU or variable
 * put OCCURRENCE entries first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CrossReferenceView;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
    #region class CrossRefComparer
    class CrossRefComparer : System.Collections.IComparer
    {
        /// <summary>
        /// Wildcard mode used only by the two-argument static sCompare. Each instance keeps the
        /// flag it was constructed with, so changing this field later does not affect existing
        /// comparers.
        /// </summary>
        public static bool s_bWithWildcards = false;

        private bool _bWithWildcards;

        public CrossRefComparer(bool bWithWildcards)
        {
            this._bWithWildcards = bWithWildcards;
        }

        public int Compare(Object o1, Object o2)
        {
            return CrossRefComparer.sCompare(o1, o2, this._bWithWildcards);
        }

        static public int sCompare(Object o1, Object o2)
        {
            return CrossRefComparer.sCompare(o1, o2, CrossRefComparer.s_bWithWildcards);
        }

        /// <summary>
        /// The primary key is the POU text, or the variable text and then the POU text when
        /// bWithWildcards is true. Ties put OCCURRENCE entries first and then order by ascending
        /// SequenceNumber.
        /// </summary>
        static public int sCompare(Object o1, Object o2, bool bWithWildcards)
        {
            // equal objects
            if(o1 == o2)
                return 0;

            // The reference check above returns 0 for the same object, including two nulls, before
            // these casts. Any other type makes the casts throw InvalidCastException.
            CrossRefNode crNode1 = (CrossRefNode)o1;
            CrossRefNode crNode2 = (CrossRefNode)o2;
            int res = 0;

            if(bWithWildcards) // compare with wildcards
            {
                // string.CompareTo is culture-sensitive, so the order follows the current
                // culture's collation.
                res = crNode1.GetStringValue((int)CrossRefNode.ColumnIndex.eVariable, true).CompareTo(crNode2.GetStringValue((int)CrossRefNode.ColumnIndex.eVariable, true));
                if(res == 0)
                    res = crNode1.GetStringValue((int)CrossRefNode.ColumnIndex.ePOU, true).CompareTo(crNode2.GetStringValue((int)CrossRefNode.ColumnIndex.ePOU, true));
            }
            else
                res = crNode1.GetStringValue((int)CrossRefNode.ColumnIndex.ePOU, true).CompareTo(crNode2.GetStringValue((int)CrossRefNode.ColumnIndex.ePOU, true));

            // Example: both nodes are in POU "Main", A is an OCCURRENCE with sequence 5, and B has
            // any other access with sequence 2. A sorts first (-1) despite its larger number. If
            // neither were an occurrence, B would come first.
            if(res == 0)
            {
                // do not sort on occurances
                if(crNode1.AccessInfo.Access == AccessFlag.OCCURRENCE && crNode2.AccessInfo.Access != AccessFlag.OCCURRENCE) // occurences
                    return -1;
                if(crNode2.AccessInfo.Access == AccessFlag.OCCURRENCE && crNode1.AccessInfo.Access != AccessFlag.OCCURRENCE) // occurences
                    return 1;
                if(crNode1.SequenceNumber < crNode2.SequenceNumber)
                    return -1;
                else if(crNode1.SequenceNumber > crNode2.SequenceNumber)
                    return 1;
                // Reached only when the two nodes have the same occurrence status and equal
                // sequence numbers.
                return 0;
            }
            else
                return res;
        }
    }
    #endregion

    #region class CrossRefColumnComparer
    class CrossRefColumnComparer : System.Collections.IComparer
    {
        private int _iColumn = -1;
        private bool _bAscending = true;

        /// <summary>
        /// iColumnIndex is compared against CrossRefNode.ColumnIndex values. bAscending false
        /// reverses the primary key only.
        /// </summary>
        public CrossRefColumnComparer(int iColumnIndex, bool bAscending)
        {
            _iColumn = iColumnIndex;
            _bAscending = bAscending;
        }

        public int Compare(Object o1, Object o2)
        {
            // equal objects
            if(o1 == o2)
                return 0;

            CrossRefNode crNode1 = (CrossRefNode)o1;
            CrossRefNode crNode2 = (CrossRefNode)o2;

            // Each case compares one column's string value. When descending, it turns any non-zero
            // result into exactly 1 or -1 with the sign flipped. Equal values return 0, except for
            // the Variable and POU cases, which break ties themselves.
            switch(this._iColumn)
            {
                case (int)CrossRefNode.ColumnIndex.eVariable:
                {
                    int res = crNode1.GetStringValue((int)CrossRefNode.ColumnIndex.eVariable, true).CompareTo(crNode2.GetStringValue((int)CrossRefNode.ColumnIndex.eVariable, true));
                    if (res == 0) // second sorting is on POU if variables are equal
                    {
                        // do not sort on occurances
                        if (crNode1.AccessInfo.Access == AccessFlag.OCCURRENCE && crNode2.AccessInfo.Access != AccessFlag.OCCURRENCE) // occurences
                            return -1;
                        if (crNode2.AccessInfo.Access == AccessFlag.OCCURRENCE && crNode1.AccessInfo.Access != AccessFlag.OCCURRENCE) // occurences
                            return 1;
                        // The tie-break ignores _bAscending: occurrences come first, then the
                        // Location strings are compared in ascending order after ToUpperInvariant,
                        // so case does not matter.
                        return crNode1.Location.ToUpperInvariant().CompareTo(crNode2.Location.ToUpperInvariant());
                    }
                    else
                    {
                        // Example: res = -7 in descending order becomes 1, so only the sign
                        // survives, inverted.
                        if(!this._bAscending)
                        {
                            if(res < 0)
                                res = 1;
                            else if(res > 0)
                                res = -1;
                        }
                        return res;
                    }
                }

                case (int)CrossRefNode.ColumnIndex.ePOU:
                {
                    int res = crNode1.GetStringValue((int)CrossRefNode.ColumnIndex.ePOU, true).CompareTo(crNode2.GetStringValue((int)CrossRefNode.ColumnIndex.ePOU, true));
                    if (res == 0) // second sorting is on var if POU are equal
                    {
                        // do not sort on occurances
                        if (crNode1.AccessInfo.Access == AccessFlag.OCCURRENCE && crNode2.AccessInfo.Access != AccessFlag.OCCURRENCE) // occurences
                            return -1;
                        if (crNode2.AccessInfo.Access == AccessFlag.OCCURRENCE && crNode1.AccessInfo.Access != AccessFlag.OCCURRENCE) // occurences
                            return 1;
                        return crNode1.Location.ToUpperInvariant().CompareTo(crNode2.Location.ToUpperInvariant());
                    }
                    else
                    {
                        if(!this._bAscending)
                        {
                            if(res < 0)
                                res = 1;
                            else if(res > 0)
                                res = -1;
                        }
                        return res;
                    }
                }

                case (int)CrossRefNode.ColumnIndex.eAccess:
                {
                    int res = crNode1.GetStringValue((int)CrossRefNode.ColumnIndex.eAccess, true).CompareTo(crNode2.GetStringValue((int)CrossRefNode.ColumnIndex.eAccess, true));
                    if(res == 0)
                        return res;
                    else
                    {
                        if(!this._bAscending)
                        {
                            if(res < 0)
                                res = 1;
                            else if(res > 0)
                                res = -1;
                        }
                        return res;
                    }
                }

                case (int)CrossRefNode.ColumnIndex.eType:
                {
                    int res = crNode1.GetStringValue((int)CrossRefNode.ColumnIndex.eType, true).CompareTo(crNode2.GetStringValue((int)CrossRefNode.ColumnIndex.eType, true));
                    if(res == 0)
                        return res;
                    else
                    {
                        if(!this._bAscending)
                        {
                            if(res < 0)
                                res = 1;
                            else if(res > 0)
                                res = -1;
                        }
                        return res;
                    }
                }

                case (int)CrossRefNode.ColumnIndex.eScope:
                {
                    int res = crNode1.GetStringValue((int)CrossRefNode.ColumnIndex.eScope, true).CompareTo(crNode2.GetStringValue((int)CrossRefNode.ColumnIndex.eScope, true));
                    if(res == 0)
                        return res;
                    else
                    {
                        if(!this._bAscending)
                        {
                            if(res < 0)
                                res = 1;
                            else if(res > 0)
                                res = -1;
                        }
                        return res;
                    }
                }

                case (int)CrossRefNode.ColumnIndex.eAddress:
                {
                    int res = crNode1.GetStringValue((int)CrossRefNode.ColumnIndex.eAddress, true).CompareTo(crNode2.GetStringValue((int)CrossRefNode.ColumnIndex.eAddress, true));
                    if(res == 0)
                        return res;
                    else
                    {
                        if(!this._bAscending)
                        {
                            if(res < 0)
                                res = 1;
                            else if(res > 0)
                                res = -1;
                        }
                        return res;
                    }
                }

                // This column is ordered by SequenceNumber rather than by text, so the order is
                // numeric; for example, 9 comes before 10.
                case (int)CrossRefNode.ColumnIndex.eSubfolder:
                {
                    int res = 0;
                    if(crNode1.SequenceNumber < crNode2.SequenceNumber)
                        res = -1;
                    else if(crNode1.SequenceNumber > crNode2.SequenceNumber)
                        res = 1;
                    if(res == 0)
                        return res;
                    else
                    {
                        if(!this._bAscending)
                        {
                            if(res < 0)
                                res = 1;
                            else if(res > 0)
                                res = -1;
                        }
                        return res;
                    }
                }

                case (int)CrossRefNode.ColumnIndex.eComment:
                {
                    int res = crNode1.GetStringValue((int)CrossRefNode.ColumnIndex.eComment, true).CompareTo(crNode2.GetStringValue((int)CrossRefNode.ColumnIndex.eComment, true));
                    if(res == 0)
                        return res;
                    else
                    {
                        if(!this._bAscending)
                        {
                            if(res < 0)
                                res = 1;
                            else if(res > 0)
                                res = -1;
                        }
                        return res;
                    }
                }

                default: return -1;
            }
        }
    }
    #endregion

    #region class CrossRefModel

    /// <summary>
    /// The members declared with new hide the base members so they work in CrossRefNode terms and
    /// see only the Sentinel's direct children.
    /// </summary>
    class CrossRefModel : DefaultTreeTableModel, IPrintableObject
    {
        private TreeTableView _treeTableView;
        private CrossReferenceView _crossRefView;

        /// <summary>
        /// Sort state for SortByColumn; -1 means no column has been sorted yet.
        /// </summary>
        private int _iLastSortedColumn = -1;
        private bool _bLastSortedAscending = false;

        /// <summary>
        /// Null until the first Print, non-empty only while Print runs, and empty after it.
        /// </summary>
        private string _stCaption;

        #region Ctor's

        /// <summary>
        /// This constructor adds no columns and leaves the tree view and owner view null.
        /// IsSelected and CreatePrintPainter need the fields that the two-argument constructor
        /// sets.
        /// </summary>
        public CrossRefModel()
            : base()
        {
        }

        public CrossRefModel(TreeTableView treeTableView, CrossReferenceView crossRefView)
            : base()
        {
            if(null == treeTableView)
                throw new ArgumentNullException("treeTableView");

            if(null == crossRefView)
                throw new ArgumentNullException("CrossReferenceView");

            this._treeTableView = treeTableView;
            this._crossRefView = crossRefView;

            // add columns
            this.AddColumn(CrossReferenceView.I18N("POU"), HorizontalAlignment.Left, CrossRefIconLabelTreeTableViewRenderer.NormalString,IconTextBoxTreeTableViewEditor.TextBox, false);
            this.AddColumn(CrossReferenceView.I18N("Variable"), HorizontalAlignment.Left,    LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.AddColumn(CrossReferenceView.I18N("Access"), HorizontalAlignment.Left,   LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.AddColumn(CrossReferenceView.I18N("Type"), HorizontalAlignment.Left,     LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.AddColumn(CrossReferenceView.I18N("Scope"), HorizontalAlignment.Left,    LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.AddColumn(CrossReferenceView.I18N("Address"), HorizontalAlignment.Left,  LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.AddColumn(CrossReferenceView.I18N("Location"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.AddColumn(CrossReferenceView.I18N("Comment"), HorizontalAlignment.Left,  MultilineTextTreeTableViewRenderer.MultilineString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        #endregion

        #region Operations

        public bool IsSelected(int iIndex)
        {
            // Selection is kept on the view node that shows a row, not on the model row, so the
            // tree view is asked.
            TreeTableViewNode node = this._treeTableView.GetViewNode(this.GetChild(iIndex));
            return node.Selected;
        }

        // all root nodes are CrossRefNode's, so arrNodes is an CrossRefNode[] instead of an ITreeTableNode[]
        new public void SetRootNodes(CrossRefNode[] arrNodes)
        {
            // Replaces the rows instead of appending: existing rows are removed first, and a null
            // array leaves the model empty.
            this.ClearRootNodes();
            if(null != arrNodes)
            {
                for(int i = 0; i < arrNodes.Length; i++)
                {
                    CrossRefNode crNode = arrNodes[i];
                    this.AddRootNode(crNode);
                }
            }
        }

        new public void Clear()
        {
            this.ClearRootNodes();
        }

        new public int ChildCount
        {
            // Counts only root rows, that is, the Sentinel's direct children.
            get { return this.Sentinel.ChildCount; }
        }

        new public CrossRefNode GetChild(int i)
        {
            // The as cast returns null if a child is not a CrossRefNode.
            return this.Sentinel.GetChild(i) as CrossRefNode;
        }

        new public int GetIndex(CrossRefNode crNode)
        {
            return this.Sentinel.GetIndex(crNode);
        }

        public void SortByColumn(int iColumnIndex)
        {
            // A negative index is ignored and leaves the sort state unchanged.
            if(iColumnIndex < 0)
                return;

            // search for different entries
            string stCompareValue = string.Empty;
            bool bFirst = true;
            bool bDifferentEntriesFound = false;

            // Checks that at least two rows differ in this column. With fewer than two rows, or
            // with identical texts such as "A","A","A", nothing is sorted and the direction is not
            // toggled. Every child is assumed to be a CrossRefNode.
            for(int i = 0; i < this.Sentinel.ChildCount; i++)
            {
                CrossRefNode crNode = this.Sentinel.GetChild(i) as CrossRefNode;

                if(bFirst)
                {
                    stCompareValue = crNode.GetStringValue(iColumnIndex, true);
                    bFirst = false;
                }
                else
                {
                    if(crNode.GetStringValue(iColumnIndex, true) != stCompareValue)
                    {
                        bDifferentEntriesFound = true;
                        break;
                    }
                }
            }

            if(!bDifferentEntriesFound)
                return;

            // The very first sort is descending, a repeated click on the same column flips the
            // direction, and moving to another column starts ascending. Example: POU, POU, Type
            // gives descending, ascending, ascending.
            if(this._iLastSortedColumn == iColumnIndex)
                this._bLastSortedAscending = !this._bLastSortedAscending;
            else if(this._iLastSortedColumn == -1)
                this._bLastSortedAscending = false;
            else
                this._bLastSortedAscending = true;

            // A new comparer carries the chosen direction into each sort. _iLastSortedColumn is
            // updated only after the sort, so the toggle above compares against the previous
            // column.
            base.Sort(this.Sentinel, false, new CrossRefColumnComparer(iColumnIndex, this._bLastSortedAscending));
            this._iLastSortedColumn = iColumnIndex;
        }

        /// <summary>
        /// Sets Activated on the given row and clears it on every other root row. A null argument,
        /// or a row that is not a root, clears all rows.
        /// </summary>
        public void ActivateNode(CrossRefNode crNodeParam)
        {
            for(int i = 0; i < this.Sentinel.ChildCount; i++)
            {
                CrossRefNode crNode = this.Sentinel.GetChild(i) as CrossRefNode;

                if(crNode == crNodeParam)
                    crNode.Activated = true;
                else
                    crNode.Activated = false;
            }
        }
        #endregion

        #region IPrintableObject Members

        public IPrintPainter CreatePrintPainter(bool bSelectionOnly)
        {
            // The painter gets the tree view's font, a new black brush and bSelectionOnly
            // unchanged.
            return new CrossRefPainter(this, this._treeTableView.Font, new System.Drawing.SolidBrush(System.Drawing.Color.Black), bSelectionOnly);
        }

        public String Caption
        {
            get { return _stCaption; }
        }

        public bool AllowSelection()
        {
            // Always true; this model never forbids printing only the selection.
            return true;
        }
        #endregion

        #region Print
        /// <summary>
        /// Caption holds "&lt;localized CrossReferences&gt;: stName" only while engine.Print runs,
        /// so it is meaningful only when read during that call.
        /// </summary>
        public void Print(string stName)
        {
            IPrintEngine engine = APEnvironment.CreatePrintEngine();
            _stCaption = CrossReferenceView.I18N("CrossReferences");
            _stCaption = _stCaption + ": " + stName;
            engine.Print(this);
            // Resetting the caption keeps a later caption read from showing the last printed name.
            _stCaption = string.Empty;
        }

        #endregion
    }
    #endregion
}
