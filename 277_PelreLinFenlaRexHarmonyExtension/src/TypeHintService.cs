/*
 * Shows a list of matching type names under the type column while a declaration table cell is
 * being edited, and writes the chosen name back into that cell. AttachTypeHint reaches the table
 * through private fields and hooks its edit events. BeginMonitor builds a fresh list and starts a
 * 100 ms timer whose ticks run CheckInputChanged, which polls the edit box and rebuilds the list
 * whenever its text changes. Arrow keys move the selection, and a click or the custom tab event
 * stores the selected name and ends the edit. EndMonitor hides the list and stops the timer; the
 * handlers share these fields, so BeginMonitor must run before the others.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.EntityCreation;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TabularDeclarationEditor;
using PelreLin.FenlaRex.CommonUtilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.HarmonyExtension.TypeHint
{
    internal class TypeHintService : IDisposable
    {
        /// <summary>
        /// Last edit-box text seen by the timer; a tick with unchanged text does nothing, and
        /// EndMonitor resets it to empty so the next edit rebuilds the list.
        /// </summary>
        private string _cachedText = string.Empty;
        private TreeTableView _currentTreeTableView;
        /// <summary>
        /// Created once in BeginMonitor and reused across edits; afterwards it is only started and
        /// stopped.
        /// </summary>
        private Timer _mTimer;
        private ListView _typeList;
        private Control _editControl;
        private TreeTableViewNode _currentNode;
        private ListView _internalListView;
        /// <summary>
        /// Row last under the mouse, whose hover colour is cleared once the pointer reaches another
        /// row.
        /// </summary>
        private ListViewItem _lastItem;
        #region constant fields
        private const int _timerInterval = 100;
        private const int _typeListWidth = 435;
        private const int _typeListBorder = 3;
        private const int _nameColumnWidth = 300;
        private const int _typeColumnWidth = 110;
        private const string LISTVIEW_ACCESS_NAME = "TypeList";
        /// <summary>
        /// Only edits in this table column start or end monitoring.
        /// </summary>
        private const int _typeColumnIndex = 4;
        /// <summary>
        /// Compared with KeyEventArgs.KeyValue; 0x26 and 0x28 are the Windows virtual-key codes for
        /// the Up and Down arrows.
        /// </summary>
        private const int _upValue = 0x26;
        private const int _downValue = 0x28;
        private const int _tabValue = 108;
        #endregion

        #region internal methods

        /// <summary>
        /// Walks three private fields to reach the TreeTableView and returns silently if any step
        /// yields null, leaving nothing attached. Disposing the table disposes this service, which
        /// detaches the handlers.
        /// </summary>
        internal void AttachTypeHint(IView view)
        {
            var declarationEditorView = Reflection.GetPrivateFieldValue(view, "_interfaceEditorView") as ISwitchableDeclarationEditor;
            if (declarationEditorView == null) return;
            var table = Reflection.GetPrivateFieldValue(declarationEditorView, "_table");
            if (table == null) return;
            _currentTreeTableView = Reflection.GetPrivateFieldValue(table, "_declarationTable") as TreeTableView;
            if (_currentTreeTableView == null) return;
            _currentTreeTableView.BeforeEdit += BeginMonitor;
            _currentTreeTableView.AfterEdit += EndMonitorTable;
            _currentTreeTableView.AfterEditCancelled += EndMonitorTable;

            _currentTreeTableView.Disposed += (s, e) => Dispose();
        }

        /// <summary>
        /// Reads the editor control again on each tick because the table can replace it between
        /// edits. The remove-then-add pattern keeps exactly one subscription per handler however
        /// many ticks run.
        /// </summary>
        private void CheckInputChanged(object sender, EventArgs e)
        {
            _editControl = Reflection.GetPrivateFieldValue(_internalListView, "_editControl") as Control;
            if (_editControl == null || _editControl.Controls.Count == 0) return;
            _editControl.Disposed -= EndMonitor;
            _editControl.Disposed += EndMonitor;

            // The list sits in Tag only while editing; EndMonitor sets Tag back to null.
            if (_editControl.Tag == null)
                _editControl.Tag = _typeList;

            if (_editControl.Controls[0] == null) return;
            // Wraps the original text box and moves the wrapper to index 0, so later ticks find it
            // first and skip this branch.
            if (!(_editControl.Controls[0] is KeyBoardTextBox))
            {
                var tb1 = new KeyBoardTextBox(_editControl.Controls[0] as TextBox);
                _editControl.Controls.Add(tb1);
                _editControl.Controls.SetChildIndex(tb1, 0);
                tb1.Focus();
            }
            var newText = _editControl.Controls[0].Text;
            // Typing "bo" and pausing causes one rebuild; later ticks that still read "bo" stop
            // here.
            if (string.Equals(_cachedText, newText, StringComparison.InvariantCulture)) return;
            _cachedText = newText;
            updateTypeList(_cachedText);

            var tb = _editControl.Controls[0] as KeyBoardTextBox;
            if (tb != null)
            {
                tb.KeyDown -= TypeList_KeyDown;
                tb.KeyDown += TypeList_KeyDown;
                tb.CustomizedTabKeyDown -= tb_TabDown;
                tb.CustomizedTabKeyDown += tb_TabDown;
            }
        }

        /// <summary>
        /// Matches the trimmed, lower-cased text: names that start with it come first, then names
        /// that only contain it, each group in SortedList key order. Blank text leaves the list
        /// empty. The first row is selected so the arrow keys and tab have a starting point.
        /// </summary>
        private void updateTypeList(string text)
        {

            _typeList.Items.Clear();

            SortedList<string, TextSearchItemNode> typesStartedWith = new SortedList<string, TextSearchItemNode>();
            SortedList<string, TextSearchItemNode> typesContaining = new SortedList<string, TextSearchItemNode>();

            IInputAssistantCategory[] _typeCategories;

            _typeCategories = new IInputAssistantCategory[] {
                APEnvironment.CreateStandardTypesInputAssistantCategory(),
                APEnvironment.CreateStructuredTypesInputAssistantCategory(),
                CustomizedArrayInputAssistantCategory.Instance
            };

            text = text.Trim().ToLowerInvariant();

            if (text.Length == 0 || !_typeCategories.Any()) return;

            // If any category returns null items, the list stays empty for this text.
            if (!GetItemsFromCategory(ref typesStartedWith, ref typesContaining, _typeCategories, text))
                return;

            TextSearchItemNode[] newItems = new TextSearchItemNode[typesStartedWith.Count + typesContaining.Count];

            typesStartedWith.Values.CopyTo(newItems, 0);
            typesContaining.Values.CopyTo(newItems, typesStartedWith.Count);
            foreach (var node in newItems)
            {
                var item = node.GetValue(0) as IInputAssistantItem;
                if (item == null) continue;
                var item4 = item as IInputAssistantItem4;
                // The shown text adds the namespace when the item has one, so namespace "Lib" and
                // name "T" show as "Lib.T"; the Tag keeps only the qualified name, which is what
                // gets written back to the cell.
                var nameSpace = String.IsNullOrEmpty(item4?.Namespace) ? string.Empty : item4.Namespace + ".";
                var name = item.QualifiedName;
                var qualifiedName = nameSpace + name;
                var v = new ListViewItem(new string[] { qualifiedName, item.Type });
                v.Tag = (String)item.QualifiedName;
                _typeList.Items.Add(v);
            }
            _typeList.Refresh();

            if (_typeList.Items.Count != 0)
            {
                _typeList.Items[0].Selected = true;
            }

        }

        /// <summary>
        /// Wraps each category's items in TextSearchItemNode and lets
        /// Utility.GetItemFromTextSearchItemNode file them into the start or contain list. It
        /// returns false at the first category that yields null; entries from earlier categories
        /// stay in the lists, but updateTypeList then drops them.
        /// </summary>
        private bool GetItemsFromCategory(ref SortedList<string, TextSearchItemNode> startList, ref SortedList<string, TextSearchItemNode> containList, IInputAssistantCategory[] inputAssistantCategories, string text)
        {
            // Get types.
            foreach (var cat in inputAssistantCategories)
            {
                var items = cat.GetItems(false, Utility.ProjectHandle, Utility.ObjectGuid);
                if (items == null) return false;
                foreach (var node in Array.ConvertAll(items, item => new TextSearchItemNode(item, cat)))
                {
                    Utility.GetItemFromTextSearchItemNode(node, ref startList, ref containList, text);
                }
            }
            return true;
        }

        /// <summary>
        /// Runs on the table's BeforeEdit. Any previous list is unhooked and disposed before a new
        /// one is built, and the new list is placed relative to the cell's content area inside the
        /// sender control.
        /// </summary>
        internal void BeginMonitor(object sender, TreeTableViewEditEventArgs e)
        {
            if (e.Node.View == null || e.ColumnIndex != _typeColumnIndex) return;

            _currentTreeTableView = e.Node.View;
            _internalListView = Reflection.GetPrivateFieldValue(_currentTreeTableView, "_listView") as System.Windows.Forms.ListView;
            _currentNode = e.Node;
            if (_mTimer == null)
            {
                _mTimer = new Timer();
                _mTimer.Interval = _timerInterval;
                _mTimer.Tick += CheckInputChanged;
            }
            _mTimer.Start();
            Rectangle bounds = e.Node.GetBounds(_typeColumnIndex, CellBoundsPortion.ContentArea);
            Control parent = sender as Control;

            if (_typeList != null)
            {
                _typeList.KeyDown -= TypeList_KeyDown;
                _typeList.MouseDown -= TypeList_MouseDown;
                _typeList.ItemSelectionChanged -= TypeList_ItemSelectionChanged;
                _typeList.MouseMove -= _typeList_MouseMove;
                _typeList.Dispose();
            }
            _typeList = new System.Windows.Forms.ListView();
            _typeList.AccessibleName = LISTVIEW_ACCESS_NAME;
            _typeList.Width = _typeListWidth;
            _typeList.View = View.Details;
            _typeList.Columns.Add(new ColumnHeader() { Text = Resource.TYPEHINT_HEADER_NAME, Width = _nameColumnWidth });
            _typeList.Columns.Add(new ColumnHeader() { Text = Resource.TYPEHINT_HEADER_TYPE, Width = _typeColumnWidth });
            SetLocation(_typeList, bounds, parent.Bounds);

            _typeList.KeyDown += TypeList_KeyDown;
            _typeList.MouseDown += TypeList_MouseDown;
            _typeList.ItemSelectionChanged += TypeList_ItemSelectionChanged;
            _typeList.MouseMove += _typeList_MouseMove;
            _typeList.MultiSelect = false;
            _typeList.Visible = true;
            if (!parent.Controls.Contains(_typeList))
            {
                parent.Controls.Add(_typeList);
            }
            _typeList.BringToFront();
        }

        /// <summary>
        /// Hover highlight: an unselected row under the pointer turns light gray, and the previous
        /// hovered row goes back to white unless it is selected, which keeps the colour set by
        /// ItemSelectionChanged.
        /// </summary>
        private void _typeList_MouseMove(object sender, MouseEventArgs e)
        {
            var item = _typeList.HitTest(e.X, e.Y).Item;
            if (item == null) return;
            if (_lastItem != null && !_typeList.SelectedItems.Contains(_lastItem)) _lastItem.BackColor = Color.White;
            _lastItem = item;
            if (_typeList.SelectedItems.Contains(item)) return;
            item.BackColor = Color.LightGray;
        }

        private void TypeList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.IsSelected)
            {
                e.Item.BackColor = Color.LightBlue;

            }
            else
            {
                e.Item.BackColor = Color.White;
            }
            _typeList.EnsureVisible(e.ItemIndex);
        }


        /// <summary>
        /// Receives keys from both the list and the wrapped text box. Up and Down move the single
        /// selection one row and stop at either end; nothing happens while no row is selected.
        /// </summary>
        private void TypeList_KeyDown(object sender, KeyEventArgs e)
        {
            if (_typeList == null || _typeList.SelectedIndices.Count == 0) return;
            if (e.KeyValue == _upValue)
            {
                var index = _typeList.SelectedIndices[0];
                if (index == 0) return;
                _typeList.Items[index].Selected = false;
                _typeList.Items[--index].Selected = true;
            }
            if (e.KeyValue == _downValue)
            {
                var index = _typeList.SelectedIndices[0];
                if (index == _typeList.Items.Count - 1) return;
                _typeList.Items[index].Selected = false;
                _typeList.Items[++index].Selected = true;
            }

            // Puts the selected row's qualified name into the edit control and hides the list.
            if (e.KeyValue == _tabValue && _editControl != null)
            {
                _editControl.Text = (string)_typeList.SelectedItems[0].Tag;
                EndMonitor(null, new TreeTableViewEditEventArgs(null, _typeColumnIndex, null));
            }
        }

        /// <summary>
        /// Writes the clicked row's qualified name to the model node when the view has one,
        /// otherwise straight into the node's cell values, then hides the list and commits the
        /// edit.
        /// </summary>
        private void TypeList_MouseDown(object sender, MouseEventArgs e)
        {
            var hitItem = _typeList.HitTest(e.X, e.Y);
            var item = hitItem.Item;
            if (item == null) return;
            var modelNode = _currentTreeTableView.GetModelNode(_currentNode);
            if (modelNode != null)
            {
                modelNode.SetValue(_typeColumnIndex, item.Tag);
            }
            else
            {
                _currentNode.CellValues[_typeColumnIndex] = item.Tag;
            }

            EndMonitor(null, new TreeTableViewEditEventArgs(null, _typeColumnIndex, null));
            _currentNode.EndEdit(_typeColumnIndex, true);
        }

        /// <summary>
        /// Same write-back as a click but uses the selected row; with no row selected, the edit
        /// still ends and is committed with its value unchanged.
        /// </summary>
        private void tb_TabDown(object sender, EventArgs e)
        {
            var modelNode = _currentTreeTableView.GetModelNode(_currentNode);
            if (_typeList.SelectedItems.Count > 0)
            {
                if (modelNode != null)
                {
                    modelNode.SetValue(_typeColumnIndex, _typeList.SelectedItems[0].Tag);
                }
                else
                {
                    _currentNode.CellValues[_typeColumnIndex] = _typeList.SelectedItems[0].Tag;
                }
            }


            EndMonitor(null, new TreeTableViewEditEventArgs(null, _typeColumnIndex, null));
            _currentNode.EndEdit(_typeColumnIndex, true);
        }

        /// <summary>
        /// Limits AfterEdit and AfterEditCancelled to the type column, so edits in other columns
        /// leave the list alone.
        /// </summary>
        private void EndMonitorTable(object sender, TreeTableViewEditEventArgs e)
        {
            if (e.ColumnIndex != _typeColumnIndex)
                return;

            EndMonitor(sender, e);
        }

        /// <summary>
        /// Also runs when the edit control is disposed. It returns at once when there is no list or
        /// the list is already hidden, so repeated calls from several events do nothing more. The
        /// stopped timer starts again in the next BeginMonitor.
        /// </summary>
        private void EndMonitor(object sender, EventArgs e)
        {
            if (_typeList == null || !_typeList.Visible) return;

            if (_editControl != null)
                _editControl.Tag = null;

            _typeList.Visible = false;
            _cachedText = String.Empty;

            _mTimer.Stop();
        }
        #endregion

        #region privates
        /// <summary>
        /// Drops all references; Dispose disposes the list and timer before calling this.
        /// </summary>
        internal void ClearLocalField()
        {
            _currentTreeTableView = null;
            _cachedText = null;
            _mTimer = null;
            _typeList = null;
            _editControl = null;
            _currentNode = null;
            _internalListView = null;
        }


        /// <summary>
        /// If the cell's Y minus the border and list height is less than outerBound.X, the list
        /// goes 3 pixels below the cell; otherwise its bottom edge meets the cell top. With a cell
        /// at Y 50, a list 100 high and outerBound.X 0, 50 - 3 - 100 = -53 &lt; 0, so the list
        /// opens below.
        /// </summary>
        private void SetLocation(System.Windows.Forms.Control typeList, System.Drawing.Rectangle bound, System.Drawing.Rectangle outerBound)
        {
            if (bound.Location.Y - _typeListBorder - typeList.Height < outerBound.X)
            {
                _typeList.Location = new Point(bound.Location.X + 3,
                    bound.Location.Y + bound.Size.Height + 3);
            }
            else
            {
                _typeList.Location = new Point(bound.Location.X + 3,
                    bound.Location.Y - typeList.Height);
            }
        }
        #endregion
        #region IDisposable Support

        private bool _disposedValue = false; // 偵測多重呼叫

        /// <summary>
        /// The body runs only once: it detaches the three table handlers, disposes the list and
        /// timer, and clears the fields. When disposing is false, only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if (_currentTreeTableView != null)
                    {
                        _currentTreeTableView.BeforeEdit -= BeginMonitor;
                        _currentTreeTableView.AfterEdit -= EndMonitorTable;
                        _currentTreeTableView.AfterEditCancelled -= EndMonitorTable;
                    }
                    _typeList?.Dispose();
                    _mTimer?.Dispose();
                    ClearLocalField();
                }


                _disposedValue = true;
            }
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
