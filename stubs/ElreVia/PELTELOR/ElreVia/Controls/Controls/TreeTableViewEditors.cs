// Stand-in of the host (IDE core) type TreeTableViewEditors: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Reflection;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// The edit members of a tree table cell editor as the parts call them, as extension members (the editor interface
    /// has many implementers without them): the editor's own public method of that signature when it has one; an editor
    /// without it opens no edit control, accepts no value and needs no click.
    /// </summary>
    public static class TreeTableViewEditors
    {
        static object Call(ITreeTableViewEditor editor, string name, Type[] types, object[] args)
        {
            MethodInfo method = editor?.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance, null, types, null);
            return method == null ? null : method.Invoke(editor, args);
        }

        extension(ITreeTableViewEditor editor)
        {
            /// <summary>The value the edit control holds, accepted for the node's cell.</summary>
            public object AcceptEdit(TreeTableViewNode node, Control control)
            {
                return Call(editor, "AcceptEdit", new[] { typeof(TreeTableViewNode), typeof(Control) }, new object[] { node, control });
            }

            /// <summary>The control that edits the cell (null: none); bEditComplete tells whether the edit is already done.</summary>
            public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
            {
                object[] args = { node, nColumnIndex, cImmediate, bEditComplete };
                object control = Call(editor, "BeginEdit", new[] { typeof(TreeTableViewNode), typeof(int), typeof(char), typeof(bool).MakeByRefType() }, args);
                bEditComplete = (bool)args[3];
                return control as Control;
            }

            /// <summary>Whether one click opens the edit of the cell.</summary>
            public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
            {
                return Call(editor, "OneClickEdit", new[] { typeof(TreeTableViewNode), typeof(int) }, new object[] { node, nColumnIndex }) as bool? ?? false;
            }
        }
    }
}
