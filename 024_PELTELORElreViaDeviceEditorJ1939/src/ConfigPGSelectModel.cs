/*
 * Builds the tree table that lists parameter groups with their signals and marks consistency
 * errors. ConfigPGSelectModel defines six columns and holds top-level ConfigPGNode rows; each of
 * these owns ConfigSignalNode children that mirror its group's signal list. A cell edit goes
 * through a node's SetValue, which raises a change on the model. The model's RaiseChanged then
 * reruns the consistency check, which stores the first error tooltip on each node and raises
 * further change events, with a flag preventing recursion. The renderer, checkbox renderer and
 * editor make group rows bold, add units and hex forms, draw checkboxes only for groups, and
 * toggle them without a visible control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors.PGErrors;
using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;
using PELTELOR.ElreVia.DeviceEditorJ1939.Util;
using PGType = PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer.ParameterGroup.PGType;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    internal class ConfigPGSelectModel : AbstractTreeTableModel
    {
        /// <summary>
        /// This is the system warning icon scaled to the small-icon size. It is shared by group and
        /// signal rows whose name cell has error text.
        /// </summary>
        public static readonly Bitmap sWarningIcon = new Bitmap(SystemIcons.Warning.ToBitmap(), SystemInformation.SmallIconSize);
        public bool LocalDevice { get; }

        public ConfigPGSelectModel(TreeTableView view, bool localDevice)
        {
            // The column order added below matches the COLUMN_ constants of both node types:
            // enable, ID, name, bit position, length, type.
            LocalDevice = localDevice;
            View = view;

            UnderlyingModel.AddColumn(Strings.EnableColumn, HorizontalAlignment.Left, PGOnlyCheckboxTreeTableViewRenderer.Singleton, MySeveralCheckStatesEditor.Checkbox, true);
            UnderlyingModel.AddColumn(Strings.PGNSPNColumn, HorizontalAlignment.Left, ConfigPgLabelViewRenderer.NormalString, HexadecimalTextBoxEditor.TextBoxWithHexConversion, true);
            UnderlyingModel.AddColumn(Strings.Name, HorizontalAlignment.Left, PgSignalIconLabelRenderer.s_IconLabelRenderer, IconTextBoxTreeTableViewEditor.TextBox, true);
            UnderlyingModel.AddColumn(Strings.BitPositionColumn, HorizontalAlignment.Left, ConfigPgLabelViewRenderer.NormalString, HexadecimalTextBoxEditor.TextBoxWithHexConversion, true);
            UnderlyingModel.AddColumn(Strings.Length, HorizontalAlignment.Left, ConfigPgLabelViewRenderer.NormalString, HexadecimalTextBoxEditor.TextBoxWithHexConversion, true);
            UnderlyingModel.AddColumn(Strings.PGTypeColumn, HorizontalAlignment.Left, ConfigPgLabelViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        public ConfigPGNode AddConfigPGNode(ConfigParameterGroup item)
        {
            // The node builds its signal children and runs its own check before it joins the root
            // list. Because of that, the model-wide check below reruns it once the group is part
            // of the list used for cross-group checks.
            ConfigPGNode result = new ConfigPGNode(item, this);
            UnderlyingModel.AddRootNode(result);
            CheckConsistency();
            return result;
        }

        public bool RemoveConfigPGNode(ConfigPGNode node)
        {
            try
            {
                // Any exception from the removal is swallowed and reported as false; the
                // consistency check then does not run.
                UnderlyingModel.RemoveRootNode(node);
                CheckConsistency();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public List<ConfigPGNode> GetAllNodes()
        {
            List<ConfigPGNode> result = new List<ConfigPGNode>();
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                // Only root children of the ConfigPGNode type are returned; any other root node is
                // skipped.
                ConfigPGNode node = Sentinel.GetChild(i) as ConfigPGNode;
                if (node != null)
                {
                    result.Add(node);
                }
            }
            return result;
        }

        public void CheckConsistency()
        {
            foreach (ConfigPGNode node in this.GetAllNodes())
            {
                node.CheckConsistency();
            }
        }
        /// <summary>
        /// This flag is set while RaiseChanged runs a check. Change events raised by that check
        /// therefore skip the check and only reach the base class, which prevents endless
        /// recursion.
        /// </summary>
        bool _inConsistencyCheck;
        public override void RaiseChanged(TreeTableModelEventArgs e)
        {
            if (!_inConsistencyCheck)
            {
                try
                {
                    _inConsistencyCheck = true;
                    // The parent is preferred over the child. An edit on a signal row passes its
                    // group as the parent, so it reruns the check for every group, not just its
                    // own. A signal node arriving without a parent only rechecks its own group.
                    ITreeTableNode node = e.Parent ?? e.Child;
                    if (node is ConfigPGNode)
                    {
                        CheckConsistency();
                    }
                    else if ((node as ConfigSignalNode)?.Parent is ConfigPGNode n)
                    {
                        n.CheckConsistency();
                    }
                }
                finally
                {
                    _inConsistencyCheck = false;
                }
            }

            // The base event is raised in every case, including the nested events fired during a
            // check.
            base.RaiseChanged(e);
        }

        public TreeTableView View { get; }
    }

    internal class ConfigPGNode : ITreeTableNode2, IConfigPgSignalNode
    {
        private ConfigPGSelectModel _model;

        public ConfigParameterGroup ItemData { get; }

        /// <summary>
        /// This list must stay in the same order as ItemData.SignalList, because indexes are shared
        /// between them.
        /// </summary>
        List<ConfigSignalNode> _children = new List<ConfigSignalNode>();

        public ConfigPGNode(ConfigParameterGroup item, ConfigPGSelectModel model)
        {
            ItemData = item;
            _model = model;

            UpdateChildNodes();
        }

        public const int COLUMN_ENABLE = 0;
        public const int COLUMN_ID = 1;
        public const int COLUMN_NAME = 2;
        public const int COLUMN_BITPOSITION = 3;
        public const int COLUMN_LENGTH = 4;
        public const int COLUMN_TYPE = 5;

        /// <summary>
        /// This stays null until the first check. Because null differs from the empty string, that
        /// first check raises a change for this node and for each child.
        /// </summary>
        public string ErrorText { get; set; } = null;

        public string GetToolTipText(int nColumnIndex)
        {
            if (nColumnIndex != COLUMN_NAME)
            {
                return string.Empty;
            }
            return ErrorText;
        }

        public void CheckConsistency()
        {
            List<ConfigParameterGroup> PGList = _model.GetAllNodes().Select(node => node.ItemData).ToList();
            // The list of all groups lets the data layer compare this group with its siblings.
            List<IJ1939Error> tmpErrorList = this.ItemData.CheckConsistency(-1, Guid.Empty, false, PGList, _model.LocalDevice);

            // Errors for this parameter group
            List<PgErrorBase> ErrorList = tmpErrorList.OfType<PgErrorBase>().ToList();

            // Errors for the signals in this parameter group, grouped by signal
            Dictionary<ConfigSignal, List<SignalErrorBase>> SignalErrorList = tmpErrorList.OfType<SignalErrorBase>().GroupBy(item => item.Signal).ToDictionary(item => item.Key, item => item.ToList());

            // Update the error text of every child node
            foreach (var Child in _children)
            {
                string newText = string.Empty;
                // Only the first error found for a signal becomes its tooltip; a signal without
                // errors gets an empty string.
                if (SignalErrorList.TryGetValue(Child.ItemData, out List<SignalErrorBase> errors) && errors.Count > 0)
                    newText = errors[0].Tooltip;

                // Events are raised only when the text really changes, which keeps the number of
                // redraws small.
                if (newText != Child.ErrorText)
                {
                    Child.ErrorText = newText;
                    _model.RaiseChanged(new TreeTableModelEventArgs(this, this.GetIndex(Child), Child));
                }
            }

            // Update the own node
            string ParentError = string.Empty;
            // The group's own errors take precedence. A group whose only errors are in its signals
            // shows a general hint instead; for example, one signal error and no group error gives
            // the general text.
            if (ErrorList.Count > 0)
            {
                ParentError = ErrorList[0].Tooltip;
            }
            else if (SignalErrorList.Count > 0)
            {
                ParentError = ErrorTexts.PgWithSignalErrorsTooltip;
            }
            if (ParentError != this.ErrorText)
            {
                this.ErrorText = ParentError;
                _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
            }
        }

        public void UpdateChildNodes()
        {
            // Existing nodes are matched by reference identity, not by equality. A signal that is
            // still in the list therefore keeps its node, including its error text, while new
            // signals get fresh nodes.
            Dictionary<ConfigSignal, ConfigSignalNode> existingSignalNodes = new Dictionary<ConfigSignal, ConfigSignalNode>(ReferenceComparer<ConfigSignal>.Instance);
            foreach (ConfigSignalNode node in _children)
            {
                existingSignalNodes.Add(node.ItemData, node);
            }

            // Nodes whose signal has left the list are dropped here.
            _children.Clear();
            foreach(ConfigSignal signal in this.ItemData.SignalList)
            {
                if (!(existingSignalNodes.TryGetValue(signal, out ConfigSignalNode node)))
                {
                    node = new ConfigSignalNode(this, signal, _model);
                }

                _children.Add(node);
            }

            // The check runs after the rebuild, so error texts match the new children.
            this.CheckConsistency();
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_ENABLE:
                    // In a read-only view, the checkbox states switch to their read-only variants.
                    if (_model.View.ReadOnly)
                    {
                        return this.ItemData.Enabled ? SeveralCheckedStates.CheckedReadOnly : SeveralCheckedStates.UncheckedReadOnly;
                    }
                    return this.ItemData.Enabled ? SeveralCheckedStates.Checked : SeveralCheckedStates.Unchecked;
                case COLUMN_ID:
                    return this.ItemData.uiPGN;
                case COLUMN_NAME:
                    return new IconLabelTreeTableViewCellData(string.IsNullOrEmpty(this.ErrorText) ? null : ConfigPGSelectModel.sWarningIcon, this.ItemData.sName);
                case COLUMN_BITPOSITION:
                    return string.Empty;
                case COLUMN_LENGTH:
                    return this.ItemData.usLength;
                case COLUMN_TYPE:
                    // Any type other than broadcast is shown as peer-to-peer.
                    return this.ItemData.Type == PGType.BROADCAST ? Strings.Broadcast : Strings.Peer2Peer;
                default:
                    throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        public bool HasChildren => this._children.Count > 0;
        public int ChildCount => this._children.Count;

        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case COLUMN_ENABLE:
                    // Only the Checked state enables the group; any other state disables it. A
                    // value that is not a SeveralCheckedStates throws on the cast.
                    this.ItemData.Enabled = (SeveralCheckedStates)value == SeveralCheckedStates.Checked;
                    break;
                case COLUMN_ID:
                    // The edit goes through the group's property list by index rather than setting
                    // the field directly.
                    this.ItemData.PropertyList[0].Value = value;
                    break;
                case COLUMN_NAME:
                    // The name editor delivers an IconLabelTreeTableViewCellData, and only its
                    // label is stored; the icon comes from the error state.
                    this.ItemData.PropertyList[1].Value = (value as IconLabelTreeTableViewCellData).Label;
                    break;
                case COLUMN_LENGTH:
                    this.ItemData.PropertyList[2].Value = value;
                    break;
            }

            // A change is raised for any column, including those that were not written. Because
            // the parent is this node, RaiseChanged rechecks all groups.
            _model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
        }

        public int GetIndex(ITreeTableNode node)
        {
            if (!(node is ConfigSignalNode sn))
            {
                // Only signal nodes can be children; any other node gives -1.
                return -1;
            }
            return this._children.IndexOf(sn);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // The signal list and the node list are swapped together, so both keep the same order.
            ConfigSignal tempSignal = ItemData.SignalList[nIndex1];
            ItemData.SignalList[nIndex1] = ItemData.SignalList[nIndex2];
            ItemData.SignalList[nIndex2] = tempSignal;

            ConfigSignalNode tempSignalNode = this._children[nIndex1];
            this._children[nIndex1] = this._children[nIndex2];
            this._children[nIndex2] = tempSignalNode;
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // An index at or past the end gives null; a negative index throws from the list.
            if (nIndex < this._children.Count)
            {
                return this._children[nIndex];
            }
            return null;
        }

        public bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == COLUMN_ENABLE ||
                nColumnIndex == COLUMN_ID ||
                nColumnIndex == COLUMN_NAME ||
                nColumnIndex == COLUMN_LENGTH
                )
            {
                return true;
            }
            return false;
        }

        public ITreeTableNode Parent => null;

        public string GetUnit(int nModelColumnIndex)
        {
            // The unit is appended to the length text by ConfigPgLabelViewRenderer; for example, a
            // length of 8 shows as "8 Bytes".
            if (nModelColumnIndex == COLUMN_LENGTH)
                return "Bytes";

            return string.Empty;
        }

        public bool ShowAdditionalHexadecimalInfo(int nModelColumnIndex)
        {
            // Only the ID column gets the extra hex form.
            if (nModelColumnIndex == COLUMN_ID)
                return true;

            return false;
        }
    }

    internal class ConfigSignalNode : ITreeTableNode2, IConfigPgSignalNode
    {
        #region Constants

        private ConfigPGNode _pg;
        private ConfigPGSelectModel _model;

        public const int ENABLE_ID = 0;
        public const int COLUMN_ID = 1;
        public const int COLUMN_NAME = 2;
        public const int COLUMN_BITPOSITION = 3;
        public const int COLUMN_LENGTH = 4;
        public const int COLUMN_TYPE = 5;

        #endregion

        public ConfigSignalNode(ConfigPGNode pg, ConfigSignal signal, ConfigPGSelectModel model)
        {
            _pg = pg;
            ItemData = signal;
            _model = model;
        }

        public ConfigSignal ItemData { get; }

        public int ChildCount => 0;

        public ITreeTableNode GetChild(int nIndex) => null;

        public int GetIndex(ITreeTableNode node) => 0;

        public string ErrorText { get; set; } = null;

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    // Signal rows report false in the enable column;
                    // PGOnlyCheckboxTreeTableViewRenderer does not draw a checkbox for them.
                    return false;
                case COLUMN_ID:
                    return this.ItemData.uiSPN;
                case COLUMN_NAME:
                    return new IconLabelTreeTableViewCellData(string.IsNullOrEmpty(this.ErrorText) ? null : ConfigPGSelectModel.sWarningIcon, this.ItemData.sName);
                case COLUMN_BITPOSITION:
                    // The two parts are combined into one absolute bit offset. For example, byte 2
                    // and bit 3 give 2 * 8 + 3 = 19.
                    return this.ItemData.BytePosition * 8u + this.ItemData.BitPosition;
                case COLUMN_LENGTH:
                    return this.ItemData.usBitSize;
                case COLUMN_TYPE:
                    return string.Empty;
                default:
                    throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        public bool HasChildren => false;

        /// <summary>
        /// The enable and type columns are never editable for signals.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_ID:
                    return true;
                case COLUMN_NAME:
                    return true;
                case COLUMN_BITPOSITION:
                    return true;
                case COLUMN_LENGTH:
                    return true;
                default:
                    return false;
            }
        }

        public ITreeTableNode Parent => _pg;

        public string GetToolTipText(int nColumnIndex)
        {
            if (nColumnIndex != COLUMN_NAME)
            {
                return string.Empty;
            }
            return ErrorText;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case COLUMN_ID:
                    this.ItemData.PropertyList[0].Value = value;
                    break;
                case COLUMN_NAME:
                    this.ItemData.PropertyList[1].Value = (value as IconLabelTreeTableViewCellData).Label;
                    break;
                case COLUMN_LENGTH:
                    this.ItemData.PropertyList[2].Value = value;
                    break;
                case COLUMN_BITPOSITION:
                    // The cast needs a boxed uint. The value is split back into its two parts; for
                    // example, 19 gives 19 % 8 = 3 for index 3 and 19 / 8 = 2 for index 4.
                    uint uiValue = (uint)value;

                    this.ItemData.PropertyList[3].Value = (byte)(uiValue % 8);
                    this.ItemData.PropertyList[4].Value = uiValue / 8;
                    break;
            }

            // The group is passed as the parent, so the model rechecks every group after a signal
            // edit.
            _model.RaiseChanged(new TreeTableModelEventArgs(_pg, nColumnIndex, this));
        }

        /// <summary>
        /// Signals have no children, so there is nothing to swap.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        public string GetUnit(int nModelColumnIndex)
        {
            // A signal length shows as, for example, "12 Bits".
            if (nModelColumnIndex == COLUMN_LENGTH)
                return "Bits";

            return string.Empty;
        }

        public bool ShowAdditionalHexadecimalInfo(int nModelColumnIndex)
        {
            return false;
        }
    }

    class ConfigPgLabelViewRenderer : LabelTreeTableViewRenderer
    {
        private const int MAX_STRING_LENGTH = 4096;

        /// <summary>
        /// A single shared instance without path ellipses serves all plain text columns of the
        /// model.
        /// </summary>
        public static ITreeTableViewRenderer NormalString { get; } = new ConfigPgLabelViewRenderer(false);

        private bool _bPathEllipses;

        public ConfigPgLabelViewRenderer(bool bPathEllipses) : base(bPathEllipses)
        {
            _bPathEllipses = bPathEllipses;
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            // Group rows are drawn in bold so they stand out from their signals.
            if (node.View.GetModelNode(node) is ConfigPGNode)
            {
                return FontStyle.Bold;
            }
            else
            {
                return base.GetFontStyle(node, nColumnIndex);
            }
        }

        protected override string GetStringForPreferredWidth(TreeTableViewNode node, int nModelColumnIndex)
        {
            // Widths are measured on the full decorated text, so the column is wide enough for
            // units and hex suffixes.
            return GetStringRepresentation(node, nModelColumnIndex);
        }

        public override string GetStringRepresentation(TreeTableViewNode node, int nModelColumnIndex)
        {
            string s = base.GetStringRepresentation(node, nModelColumnIndex);

            // Units and hex forms are added only for rows of the two config node types. On those
            // rows, the ID and length columns never need both, because only length has a unit and
            // only the ID gets the hex form.
            if (node.View.GetModelNode(node) is IConfigPgSignalNode ns)
            {
                string unit = ns.GetUnit(nModelColumnIndex);
                if (!string.IsNullOrEmpty(unit))
                {
                    s += " " + unit;
                }
                if (ns.ShowAdditionalHexadecimalInfo(nModelColumnIndex))
                {
                    // The raw cell value is formatted in upper-case hex. For example, a base text
                    // of "256" becomes "256 (16#100)".
                    s = string.Format("{0} (16#{1:X})", s, node.CellValues[nModelColumnIndex]);
                }
            }

            return s;
        }

        public override void DrawCell(TreeTableViewNode node, int nModelColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            TreeTableView tv = node.View;
            if (tv == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            bool bReadOnly = false;
            // A cell is drawn as read-only when the whole view is read-only or the node does not
            // allow editing that column.
            if (this._bConsiderReadOnly)
            {
                bReadOnly = node.View.ReadOnly;
                if (!bReadOnly)
                {
                    if (node.View != null)
                    {
                        ITreeTableNode ttn = node.View.GetModelNode(node);
                        if (ttn != null)
                            bReadOnly |= !ttn.IsEditable(nModelColumnIndex);
                    }
                }
            }
            // The last argument carries the read-only result and selects the read-only text color.
            this.Draw(node, nModelColumnIndex, g, bReadOnly, tv);
        }
        private void Draw(TreeTableViewNode node, int nModelColumnIndex, Graphics g, bool flag, TreeTableView view)
        {
            string s = ConvertToString(GetStringRepresentation(node, nModelColumnIndex));
            if (s == null)
            {
                return;
            }
            // Line breaks are replaced with two spaces so the text stays on one line.
            string s2 = s.Replace("\r\n", "  ").Replace("\r", "  ").Replace("\n", "  ");
            StringFormat sf = GetStringFormat(view, nModelColumnIndex);
            Rectangle r = node.GetBounds(nModelColumnIndex, CellBoundsPortion.Label);
            // The label area is inset by 2 pixels on the left before the background is filled.
            r.X += 2;
            r.Width -= 2;
            using (Brush backColorBrush = GetBackColorBrush(node, nModelColumnIndex))
            {
                g.FillRectangle(backColorBrush, r);
            }
            using (Brush brush = flag ? GetReadOnlyForeColorBrush(node, nModelColumnIndex) : GetForeColorBrush(node, nModelColumnIndex))
            {
                using (Font font = new Font(view.Font, GetFontStyle(node, nModelColumnIndex)))
                {
                    // Drawn text is limited to the first 4096 characters.
                    if (s2.Length > MAX_STRING_LENGTH)
                    {
                        s2 = s2.Substring(0, MAX_STRING_LENGTH);
                    }
                    // A solid brush allows drawing with TextRenderer using an end ellipsis, with
                    // the horizontal alignment taken from the column's StringFormat. Any other
                    // brush falls back to Graphics.DrawString with that format.
                    if (brush is SolidBrush sb)
                    {
                        TextFormatFlags tff = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
                        if (_bPathEllipses)
                        {
                            tff |= TextFormatFlags.PathEllipsis;
                        }
                        switch (sf.Alignment)
                        {
                            case StringAlignment.Near:
                                tff |= TextFormatFlags.Default;
                                break;
                            case StringAlignment.Center:
                                tff |= TextFormatFlags.HorizontalCenter;
                                break;
                            case StringAlignment.Far:
                                tff |= TextFormatFlags.Right;
                                break;
                            default:
                                break;
                        }
                        TextRenderer.DrawText(g, s2, font, r, sb.Color, Color.Transparent, tff);
                        return;
                    }
                    g.DrawString(s2, font, brush, r, sf);
                    return;
                }
            }
        }
    }

    public class PGOnlyCheckboxTreeTableViewRenderer : SeveralCheckedStatesTreeTableViewRenderer
    {
        public static readonly PGOnlyCheckboxTreeTableViewRenderer Singleton = new PGOnlyCheckboxTreeTableViewRenderer();

        public override void DrawCell(TreeTableViewNode node, int nModelColumnIndex, Graphics g)
        {
            // Signal rows get no checkbox at all; only group rows are passed to the base renderer.
            if (node.View.GetModelNode(node) is ConfigPGNode)
            {
                base.DrawCell(node, nModelColumnIndex, g);
            }
        }
    }

    public class MySeveralCheckStatesEditor : ITreeTableViewEditor
    {
        public static readonly MySeveralCheckStatesEditor Checkbox = new MySeveralCheckStatesEditor();

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // The Tag holds the cell value captured in BeginEdit.
            object ret = control.Tag;
            if (ret is SeveralCheckedStates state)
            {
                // Checked and Unchecked are swapped. Any other state, such as the read-only
                // variants, or a value of another type, returns null.
                if (state == SeveralCheckedStates.Checked)
                {
                    return SeveralCheckedStates.Unchecked;
                }
                else if (state == SeveralCheckedStates.Unchecked)
                {
                    return SeveralCheckedStates.Checked;
                }

                return null;
            }

            return null;
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // A zero-size text box is created only to carry the current value in its Tag. Setting
            // bEditComplete to true marks the edit as finished straight away, with no visible
            // control.
            TextBox textBox = new TextBox();
            textBox.Bounds = Rectangle.Empty;
            textBox.Tag = node.CellValues[nColumnIndex];
            bEditComplete = true;
            return textBox;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // One-click editing is reported for every cell.
            return true;
        }
    }
}
