/*
 * Shows an array or structure variable as a tree table, lets the user type one comment and apply
 * it to every selected editable row, and writes the comments back to the variable when OK is
 * pressed. Initialize must run first, because it stores the parameter and builds the model that
 * Save later reads. Save copies the variable's existing attribute lines and drops any block that
 * earlier array comments produced. It then appends a new region with one line per member comment
 * plus a data type line, and passes the text to the variable through the proxy. The root comment
 * is stored separately through the same proxy. The _bHasSubComment flag is shared between Save and
 * ProcessChildrenComment, and it decides whether the new region is kept.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using System.Text;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments
{
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/set_up_comments_for_array_and_structure_variables.htm")]
    public class ArrayCommentsDialog : Form
    {
        /// <summary>
        /// Set by Initialize; Save reads its VariableNode as the target for every write.
        /// </summary>
        IArrayCommentsParam _param;
        /// <summary>
        /// Reset by Save before the tree walk and set whenever a member comment line is appended,
        /// so it tells Save whether the region header needs closing or removing.
        /// </summary>
        private bool _bHasSubComment;
        private System.ComponentModel.IContainer components;
        private TextBox _valueTextBox;
        private Button _applyButton;
        private Button _okButton;
        private Button _cancelButton;
        private TreeTableView _treeTableView;
        private Label _instructionLabel;
        /// <summary>
        /// Column widths are computed in whole percent units; see AdjustColumnWidth for a worked
        /// example.
        /// </summary>
        private readonly int PERCENT_100 = 100;
        private readonly int PERCENT_OF_EXPRESSION = 28;
        private readonly int PERCENT_OF_DATATYPE = 30;
        private readonly int PERCENT_OF_COMMENT = 60;
        /// <summary>
        /// Matched case-insensitively at the start of an attribute line after leading spaces are
        /// trimmed.
        /// </summary>
        private readonly string RegionAttribute = "region";
        private readonly string EndRegionAttribute = "endregion";
        /// <summary>
        /// Reads and writes comment, attributes and data type on the untyped variable node object.
        /// </summary>
        IVariableNodeProxy _variableNodeProxy = new VariableNodeProxy();
        public ArrayCommentsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Expands the first top-level node so its members are visible at once, then sizes the
        /// columns to the view.
        /// </summary>
        internal void Initialize(IArrayCommentsParam param)
        {
            _param = param;
            _treeTableView.Model = new ArrayCommentsModel(param);
            if (_treeTableView.Nodes.Count > 0)
            {
                _treeTableView.Nodes[0].Expand();
            }
            AdjustColumnWidth();
        }

        /// <summary>
        /// Subtracts a 50 pixel margin and divides before multiplying, so the unit truncates: a
        /// width of 450 gives unitValue 400, a unit of 4, and widths 112, 120 and 240. Once any
        /// column exists, it indexes three columns.
        /// </summary>
        internal void AdjustColumnWidth()
        {
            if (_treeTableView.Columns.Count > 0)
            {
                int unitValue = _treeTableView.Width - 50;
                // EndUpdate sits in finally so the view resumes drawing even if setting a width
                // throws.
                _treeTableView.BeginUpdate();
                try
                {
                    _treeTableView.Columns[0].Width = (unitValue / PERCENT_100) * PERCENT_OF_EXPRESSION;
                    _treeTableView.Columns[1].Width = (unitValue / PERCENT_100) * PERCENT_OF_DATATYPE;
                    _treeTableView.Columns[2].Width = (unitValue / PERCENT_100) * PERCENT_OF_COMMENT;
                }
                finally
                {
                    _treeTableView.EndUpdate();
                }
            }
        }
        /// <summary>
        /// Always returns an empty string; results reach the variable through Save instead.
        /// </summary>
        public string GetComments()
        {
            return string.Empty;
        }

        private void _treeTableView_SelectionChanged(object sender, EventArgs e)
        {
            ArrayCommentsNode node = _treeTableView.GetModelNode(_treeTableView.FocusedNode) as ArrayCommentsNode;
            // The HINT placeholder is shown as an empty box, so the placeholder text is not
            // offered for editing as if it were a comment.
            _valueTextBox.Text = (node != null && !node.GetValue().Equals(Utility.HINT, StringComparison.InvariantCultureIgnoreCase)) ? node.GetValue() : string.Empty;
            // Enabling depends only on the selection. The text change handler below recomputes the
            // same check.
            _applyButton.Enabled = IsAnyEditableLineSelected();
        }

        private void _valueTextBox_TextChanged(object sender, EventArgs e)
        {
            _applyButton.Enabled = IsAnyEditableLineSelected();
        }

        /// <summary>
        /// Applies the text box value to every selected editable row. An empty box is stored as the
        /// HINT placeholder, the same value the selection handler hides. The loop stops at the
        /// first row whose SetValue returns false, leaving later rows unchanged.
        /// </summary>
        private void _applyButton_Click(object sender, EventArgs e)
        {
            _treeTableView.BeginUpdate();
            foreach (TreeTableViewNode selectedNode in _treeTableView.SelectedNodes)
            {
                ArrayCommentsNode node = _treeTableView.GetModelNode(selectedNode) as ArrayCommentsNode;
                if (node != null)
                {
                    if (node.IsEditable())
                    {
                        string val = _valueTextBox.Text;
                        if (string.IsNullOrEmpty(_valueTextBox.Text))
                        {
                            val = Utility.HINT;
                        }

                        if (!node.SetValue(val))
                        {
                            break;
                        }
                    }
                }
            }
            _treeTableView.EndUpdate();
        }

        /// <summary>
        /// Returns true at the first selected row that maps to an editable ArrayCommentsNode, and
        /// false for an empty selection.
        /// </summary>
        private bool IsAnyEditableLineSelected()
        {
            foreach (TreeTableViewNode selectedNode in _treeTableView.SelectedNodes)
            {
                ArrayCommentsNode node = _treeTableView.GetModelNode(selectedNode) as ArrayCommentsNode;
                if (node != null)
                {
                    if (node.IsEditable())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// If a cell of the focused row is being edited, the edit is ended with false and
        /// DialogResult is set to None, so the dialog stays open. Save runs in both cases.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            int subitemindex = 0;
            TreeTableViewNode node = _treeTableView.GetFocusedNode(out subitemindex);
            if (node != null)
            {
                if (node.IsEditing(subitemindex))
                {
                    node.EndEdit(subitemindex, false);
                    DialogResult = DialogResult.None;
                }
            }

            Save();
        }

        /// <summary>
        /// An open edit is ended with true and the dialog is kept open, so the first Cancel only
        /// leaves edit mode. Otherwise the button's Cancel result closes the form without Save.
        /// </summary>
        private void _cancelButton_Click(object sender, EventArgs e)
        {
            int subitemindex = 0;
            TreeTableViewNode node = _treeTableView.GetFocusedNode(out subitemindex);
            if (node != null)
            {
                if (node.IsEditing(subitemindex))
                {
                    node.EndEdit(subitemindex, true);
                    DialogResult = DialogResult.None;
                }
            }
        }

        /// <summary>
        /// The order matters. Nodes are visited first, then the root comment is handled, which for
        /// an array root also recurses into its children. Last, the node's own member line is
        /// added.
        /// </summary>
        private void FillComments(ITreeTableNode tableNode, object variableNode, ref StringBuilder strBuilder)
        {
            ExtendNodes(tableNode);
            FillRootComments(tableNode, variableNode, ref strBuilder);
            ProcessChildrenComment(tableNode, variableNode, ref strBuilder);
        }

        /// <summary>
        /// Walks depth-first through at most MaxDisplayValues children per level and returns
        /// nothing, so its only effect comes from the GetChild calls.
        /// </summary>
        private void ExtendNodes(ITreeTableNode tableNode)
        {
            if (tableNode.ChildCount < 1) return;
            ArrayCommentsNode currentNode = tableNode as ArrayCommentsNode;
            int maxChildToDisplay = Math.Min(currentNode.ChildCount, (_treeTableView.Model as ArrayCommentsModel).MaxDisplayValues);
            for (int i = 0; i < maxChildToDisplay; i++)
            {
                ITreeTableNode child = currentNode.GetChild(i);
                ExtendNodes(child);
            }
        }

        private void ProcessChildrenComment(ITreeTableNode tableNode, object variableNode, ref StringBuilder strBuilder)
        {
            // The marker for a truncated child list produces no line.
            if (tableNode is TooManyValuesMarkerNode)
            {
                return;
            }

            // A root array writes no member line itself; FillRootComments has already handled its
            // children.
            if (((ArrayCommentsNode)tableNode).RealType is IArrayType && tableNode.Parent == null)
            {
                return;
            }
            string comment = (tableNode as ArrayCommentsNode).FullComment;
            if((tableNode as ArrayCommentsNode).IsFullCommentEmpty())
            {
                return;
            }

            string commentStrValue = string.Empty;

            // An element whose parent is not a user-defined type gets a line of the form quote,
            // prefix, index, quote, colon, comment, with the index taken from the Expression cell.
            if (tableNode.Parent != null && !(((ArrayCommentsNode)tableNode.Parent).RealType is IUserdefType))
            {
                string index = Utility.GetArrayIndex(tableNode.GetValue(SubItemHeaderIndex.Expression).ToString());
                commentStrValue = '\''+Utility.COMMENT_PREFIX + index + '\'' + ':' + comment;
            }
            else
            {
                // Otherwise the text between the first '[' and the final character is kept. For
                // "x[abc]", index 1 gives Substring(2, 3), which is "abc". Without a '[', an empty
                // line is appended and the flag is still set.
                int index = comment.IndexOf('[');
                if (index != -1)
                {
                    commentStrValue = comment.Substring(index + 1, comment.Length - (index + 1) - 1);
                    commentStrValue = '\'' + Utility.COMMENT_PREFIX + '\'' + ':' + commentStrValue;
                }
            }
            strBuilder.AppendLine(commentStrValue);
            _bHasSubComment = true;
        }

        /// <summary>
        /// Acts only on the root. A root with no children, or a user-defined root, gets only its
        /// own comment. An array root first fills a line for each child and then sets its own
        /// comment.
        /// </summary>
        private void FillRootComments(ITreeTableNode tableNode, object variableNode, ref StringBuilder strBuilder)
        {
            if (tableNode.Parent != null)
            {
                return;
            }

            if (!tableNode.HasChildren || (((ArrayCommentsNode)tableNode).RealType is IUserdefType))
            {
                FillRootComment(tableNode, variableNode);
                return;
            }

            if (((ArrayCommentsNode)tableNode).RealType is IArrayType)
            {
                for (int i = 0; i < tableNode.ChildCount; i++)
                {
                    ITreeTableNode child = tableNode.GetChild(i);
                    FillComments(child, variableNode, ref strBuilder);
                }

                string rootComments = tableNode.GetValue(SubItemHeaderIndex.Comment).ToString();
                if (rootComments == null)
                {
                    return;
                }

                // The placeholder is stored as an empty comment, not as text.
                if (string.Equals(rootComments, Utility.HINT, StringComparison.InvariantCultureIgnoreCase))
                {
                    rootComments = string.Empty;
                }
                _variableNodeProxy.SetComment(variableNode, rootComments);
            }
        }

        private void FillRootComment(ITreeTableNode tableNode, object variableNode)
        {
            string rootComments = tableNode.GetValue(SubItemHeaderIndex.Comment).ToString();
            if (rootComments == null)
            {
                return;
            }

            if (string.Equals(rootComments, Utility.HINT, StringComparison.InvariantCultureIgnoreCase))
            {
                rootComments = string.Empty;
            }
            _variableNodeProxy.SetComment(variableNode, rootComments);
        }

        /// <summary>
        /// A line counts as generated if it contains the comment prefix or the data type prefix
        /// anywhere, compared case-insensitively; these are the forms Save writes.
        /// </summary>
        private bool IsArrayMemberComment(string attribute)
        {
            return attribute.IndexOf(Utility.COMMENT_PREFIX, StringComparison.OrdinalIgnoreCase) != -1 || attribute.IndexOf(Utility.DATA_TYPE_PREFIX, StringComparison.OrdinalIgnoreCase) != -1;
        }

        /// <summary>
        /// Scans forward from index. It returns true on the first generated line, and false on the
        /// next region or endregion line or at the end of the array.
        /// </summary>
        private bool IsNearestRegionPreArrayComment(string[] attrsNoEmpty, int index)
        {
            int curIndex = index;
            while (curIndex < attrsNoEmpty.Length)
            {
                if (IsArrayMemberComment(attrsNoEmpty[curIndex]))
                {
                    return true;
                }
                else if (attrsNoEmpty[curIndex].TrimStart(' ').IndexOf(RegionAttribute, StringComparison.OrdinalIgnoreCase) == 0 ||
                        attrsNoEmpty[curIndex].TrimStart(' ').IndexOf(EndRegionAttribute, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    break;
                }
                curIndex++;
            }
            return false;
        }

        /// <summary>
        /// Backward counterpart of the forward scan, used to decide whether an endregion line
        /// closes a generated block.
        /// </summary>
        private bool IsNearestRegionAfterArrayComment(string[] attrsNoEmpty, int index)
        {
            int curIndex = index;
            while (curIndex >= 0)
            {
                if (IsArrayMemberComment(attrsNoEmpty[curIndex]))
                {
                    return true;
                }
                else if (attrsNoEmpty[curIndex].TrimStart(' ').IndexOf(RegionAttribute, StringComparison.OrdinalIgnoreCase) == 0 ||
                        attrsNoEmpty[curIndex].TrimStart(' ').IndexOf(EndRegionAttribute, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    break;
                }
                curIndex--;
            }
            return false;
        }

        /// <summary>
        /// Copies the existing attribute lines except generated lines, region lines followed by a
        /// generated line before the next marker, and endregion lines preceded by one. So the lines
        /// region "X", a generated comment, endregion and foo leave only foo.
        /// </summary>
        private void FillUserDefinedAttributes(object variableNode, ref StringBuilder strBuilder)
        {
            try
            {
                string attrs;
                // If the attributes cannot be read, nothing is copied and Save continues.
                if (_variableNodeProxy.GetAttributes(variableNode, out attrs) == false)
                {
                    return;
                }

                //The third param StringSplitOptions.RemoveEmptyEntries is to process with the condition that there are two consecutive '\r\n' in the string 
                string[] attrsNoEmpty = attrs.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < attrsNoEmpty.Length; i++)
                {
                    if (attrsNoEmpty[i].TrimStart(' ').IndexOf(RegionAttribute, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        if (IsNearestRegionPreArrayComment(attrsNoEmpty, i + 1))
                        {
                            continue;
                        }
                    }
                    else if (attrsNoEmpty[i].TrimStart(' ').IndexOf(EndRegionAttribute, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        if (IsNearestRegionAfterArrayComment(attrsNoEmpty, i - 1))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (IsArrayMemberComment(attrsNoEmpty[i]))
                        {
                            continue;
                        }
                    }
                    strBuilder.AppendLine(attrsNoEmpty[i]);
                }
            }
            catch (MissingMethodException ex)
            {
                // The exception is logged and swallowed. Lines appended before it stay in the
                // builder, and Save goes on.
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message);
            }
        }

        /// <summary>
        /// If the data type cannot be read, Save returns before any write, so the variable keeps
        /// its attributes and root comment.
        /// </summary>
        private void Save()
        {
            StringBuilder strBuilder = new StringBuilder();
            FillUserDefinedAttributes(_param.VariableNode, ref strBuilder);

            string dataType;
            if(_variableNodeProxy.GetDataType(_param.VariableNode, out dataType) == false)
            {
                return;
            }

            string regionComments = string.Empty;
            // Produces the word region, a space and the resource text in double quotes.
            regionComments = RegionAttribute + " " + '\"' + Resource.ARRAY_COMMENTS_REGION_COMMENT + '\"';
            strBuilder.AppendLine(regionComments);
            _bHasSubComment = false;
            FillComments(_treeTableView.Model.Sentinel.GetChild(0), _param.VariableNode, ref strBuilder);

            if (_bHasSubComment)
            {
                string dataTypeStr = '\'' + Utility.DATA_TYPE_PREFIX + '\'' + ':' + dataType;
                strBuilder.AppendLine(dataTypeStr);
                strBuilder.AppendLine(EndRegionAttribute);
            }
            else
            {
                // Every append after the header sets the flag, so with no member lines the header
                // is the last thing in the builder. It is removed together with the two-character
                // line break that AppendLine adds on Windows: a 30-character header removes 32
                // characters.
                int builderLen = regionComments.Length + 2;
                strBuilder.Remove(strBuilder.Length-builderLen, builderLen);
            }

            // Passes the copied lines plus any new region as one string.
            _variableNodeProxy.SetAttribute(_param.VariableNode, strBuilder.ToString());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// OK and Cancel carry dialog results, so they close the form unless their handlers reset
        /// the result to None. MultiSelect lets Apply reach several rows at once.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArrayCommentsDialog));
            this._valueTextBox = new TextBox();
            this._applyButton = new Button();
            this._okButton = new Button();
            this._cancelButton = new Button();
            this._treeTableView = new TreeTableView();
            this._instructionLabel = new Label();
            this.SuspendLayout();
            // 
            // _valueTextBox
            // 
            resources.ApplyResources(this._valueTextBox, "_valueTextBox");
            this._valueTextBox.Name = "_valueTextBox";
            this._valueTextBox.TextChanged += new EventHandler(this._valueTextBox_TextChanged);
            // 
            // _applyButton
            // 
            resources.ApplyResources(this._applyButton, "_applyButton");
            this._applyButton.Name = "_applyButton";
            this._applyButton.UseVisualStyleBackColor = true;
            this._applyButton.Click += new EventHandler(this._applyButton_Click);
            // 
            // _okButton
            // 
            this._okButton.DialogResult = DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new EventHandler(this._cancelButton_Click);
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = false;
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = true;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = true;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.ToggleOnDblClk = false;
            this._treeTableView.SelectionChanged += new EventHandler(this._treeTableView_SelectionChanged);
            // 
            // _instructionLabel
            // 
            resources.ApplyResources(this._instructionLabel, "_instructionLabel");
            this._instructionLabel.Name = "_instructionLabel";
            // 
            // ArrayCommentsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._instructionLabel);
            this.Controls.Add(this._treeTableView);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._applyButton);
            this.Controls.Add(this._valueTextBox);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ArrayCommentsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
