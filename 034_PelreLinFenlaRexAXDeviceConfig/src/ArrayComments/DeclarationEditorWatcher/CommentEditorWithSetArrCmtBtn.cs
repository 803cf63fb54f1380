/*
 * Wraps the declaration editor's built-in comment cell editor, created and called through
 * reflection, and can add a button next to its text box. BeginEdit forwards to the inner editor.
 * When the inner editor returns a TextBox and ArrayCommentsCommand is enabled, the box and a
 * button are placed in a two-column panel at the box's bounds. Clicking the button writes the
 * box's text to the variable's comment and runs the array comment command. On success it copies
 * the resulting comment back into the box. AcceptEdit finds the text box again, directly or inside
 * the panel, and forwards it to the inner editor.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments.DeclarationEditorWatcher
{
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.TabularDeclarationEditor;
    using PelreLin.FenlaRex.AXDeviceConfig.Resources;
    using PelreLin.FenlaRex.CommonUtilities;
    using System;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Reflection;
    using System.Windows.Forms;

    internal class CommentEditorWithSetArrCmtBtn : ICommentEditor, ITreeTableViewEditor
    {
        private const BindingFlags NON_PUBLIC_FIELDS_FLAGS = BindingFlags.NonPublic;
        /// <summary>
        /// Padding in pixels added to the measured caption width of the button.
        /// </summary>
        private const int BTN_DEFAULT_WIDTH = 10;
        /// <summary>
        /// Column 0 holds the text box, column 1 the button.
        /// </summary>
        private const int CONTAINER_CTRL_COLUMNS = 2;

        /// <summary>
        /// Used to look up a variable node by name and to read or write its comment.
        /// </summary>
        private readonly ITabularDecEditorProxy _tabularDecEditorProxy = new TabularDecEditorProxy();
        private readonly IVariableNodeProxy _variableNodeProxy = new VariableNodeProxy();

        internal CommentEditorWithSetArrCmtBtn()
        {
            this.ArrayCommentsCommand = new ArrayCommentsCommand();
            // The inner editor is taken from whichever editor view is active now. With no active
            // declaration editor it stays null, so BeginEdit returns null and OneClickEdit returns
            // false.
            this.CommentEditor = this.GetCommentEditor();
        }

        public object CommentEditor { get; private set; }

        private Control ParentControl { get; set; }
        private ArrayCommentsCommand ArrayCommentsCommand { get; }

        /// <summary>
        /// This control receives focus after SyncComment refreshes the text.
        /// </summary>
        public void SetParent(Control control)
        {
            this.ParentControl = control;
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            Control control = null;

            try
            {
                control = (Control)this.CommentEditor?.InvokeMethod("BeginEdit", node, nColumnIndex, cImmediate, bEditComplete);
                // Results that are not a TextBox, including null, are returned unchanged.
                if (control is not TextBox tb)
                {
                    return control;
                }

                // With the command disabled the plain text box is used.
                return this.ArrayCommentsCommand.Enabled ? this.GenerateArrayCmtControls(node, tb) : control;
            }
            catch (Exception)
            {
                return control;
            }
        }

        private TableLayoutPanel GenerateArrayCmtControls(TreeTableViewNode node, TextBox textBox)
        {
            textBox.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            // The inner editor is expected to put the cell bounds in the box's Tag; if it does
            // not, the cast throws and the catch returns the bare text box.
            Rectangle textBoxBounds = (Rectangle)textBox.Tag;
            Button btn = this.GererateBtn(node, textBox, textBoxBounds.Height);
            // The panel takes the cell bounds, and the button height matches the cell height so
            // both sit on one row.
            TableLayoutPanel layoutPanel = GenerateContainer(textBoxBounds);
            layoutPanel.Controls.Add(textBox, 0, 0);
            layoutPanel.Controls.Add(btn, 1, 0);

            return layoutPanel;
        }

        private static TableLayoutPanel GenerateContainer(Rectangle bounds)
        {
            var container = new TableLayoutPanel
            {
                BorderStyle = BorderStyle.FixedSingle,
                Bounds = bounds,
                Anchor = AnchorStyles.Top | AnchorStyles.Left,
                CellBorderStyle = TableLayoutPanelCellBorderStyle.None,
                ColumnCount = CONTAINER_CTRL_COLUMNS,
                RowCount = 1,
                AutoSize = true
            };

            return container;
        }

        private Button GererateBtn(TreeTableViewNode node, TextBox textBox, int height)
        {
            // Tag carries the tree node so the click handler knows which variable row to save.
            var btn = new Button
            {
                Text = Resource.SET_ARRAY_COMMENT_BTN_CAPTION,
                AutoSize = false,
                Size = new Size(GetButtonWidth(textBox), height),
                Font = textBox.Font,
                FlatStyle = FlatStyle.Standard,
                Tag = node
            };
            btn.Click += this.OnButtonClick;

            return btn;
        }

        /// <summary>
        /// Width is 10 plus the caption's measured width in the box's font, truncated; e.g. a
        /// caption measuring 38.7 px gives 48.
        /// </summary>
        private static int GetButtonWidth(Control textBox)
        {
            int width = BTN_DEFAULT_WIDTH;
            using (var gr = textBox.CreateGraphics())
            {
                width += (int)gr.MeasureString(Resource.SET_ARRAY_COMMENT_BTN_CAPTION, textBox.Font).Width;
            }

            return width;
        }

        /// <summary>
        /// Accepts either the bare text box or the panel; in the panel case the first TextBox child
        /// is forwarded. An empty string comes back when no text box is found or the call throws.
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            try
            {
                TextBox textBox = control as TextBox;
                if (textBox != null)
                {
                    return this.CommentEditor?.InvokeMethod("AcceptEdit", node, textBox);
                }

                foreach (var item in control.Controls)
                {
                    TextBox txt = (Control)item as TextBox;
                    if (txt != null)
                    {
                        return this.CommentEditor?.InvokeMethod("AcceptEdit", node, txt);
                    }
                }

                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// When CommentEditor is null, the null result cannot be unboxed to bool, so the catch
        /// yields false.
        /// </summary>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            try
            {
                return (bool)this.CommentEditor?.InvokeMethod("OneClickEdit", node, nColumnIndex);
            }
            catch (Exception)
            {
                return false;
            }
        }

        #region Event Handlers

        /// <summary>
        /// Saving first stores text typed but not yet accepted on the variable before ExecuteBatch
        /// runs with no arguments. The command's comment is copied back only when Result is true.
        /// </summary>
        private void OnButtonClick(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null)
            {
                return;
            }

            this.SaveCurrentComment(btn.Tag, btn.Parent);
            this.ArrayCommentsCommand.ExecuteBatch(new string[0]);

            if (this.ArrayCommentsCommand.Result)
            {
                this.SyncComment(btn.Parent);
            }
        }

        /// <summary>
        /// Reads the comment of the variable node held in the command's parameters and writes it
        /// into every TextBox in the container. A failed read or a null container leaves the box
        /// untouched, and exceptions are logged, not thrown.
        /// </summary>
        private void SyncComment(Control control)
        {
            try
            {
                if (!this._variableNodeProxy.GetComment(this.ArrayCommentsCommand.ArrayCommentsParam.VariableNode, out var comment))
                {
                    return;
                }

                if (control == null)
                {
                    return;
                }

                foreach (var item in control.Controls)
                {
                    if (item is TextBox txt)
                    {
                        txt.Text = comment;
                        this.ParentControl?.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message, null);
            }
        }

        /// <summary>
        /// Uses the row's name cell to find the variable node in the active editor's object and
        /// stores the first TextBox's text as its comment. A missing node, object or variable ends
        /// without change.
        /// </summary>
        private void SaveCurrentComment(object tag, Control control)
        {
            TreeTableViewNode node = tag as TreeTableViewNode;
            if (node == null)
            {
                return;
            }

            IMetaObjectStub metaObject = Utility.GetMetaObjectStub();
            if (metaObject == null)
            {
                return;
            }

            string varName = node.CellValues[Utility.NAME_COLUMN_INDEX].ToString();

            var varNode = this._tabularDecEditorProxy.GetVariableNode(metaObject, varName);
            if (varNode == null)
            {
                return;
            }

            foreach (var item in control.Controls)
            {
                if (item is TextBox textBox)
                {
                    this._variableNodeProxy.SetComment(varNode, textBox.Text);
                    return;
                }
            }
        }

        #endregion

        /// <summary>
        /// Looks up the CommentEditor type by full name in the assembly of the active declaration
        /// editor and constructs it by reflection, allowing non-public constructors. Any failure
        /// returns null; only a missing type is logged.
        /// </summary>
        private object GetCommentEditor()
        {
            try
            {
                TabularDecEditorProxy tabularDecEditorProxy = new TabularDecEditorProxy();
                IMetaObjectStub metaObject = Utility.GetMetaObjectStub();
                if (metaObject == null)
                {
                    return null;
                }

                ITabularDeclarationEditor2 declarationEditor = tabularDecEditorProxy.GetEditor(metaObject);
                if (declarationEditor == null)
                {
                    return null;
                }

                Type type = declarationEditor.GetType().Assembly.GetType("PELTELOR.ElreVia.TabularDeclarationEditor.CommentEditor");
                if (type == null)
                {
                    APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), $"Failed to get type: PELTELOR.ElreVia.TabularDeclarationEditor.CommentEditor.");
                    return null;
                }

                return Reflection.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
