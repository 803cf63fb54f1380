// Stand-in of the host (IDE core) type SwitchableDeclarationEditor: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.TabularDeclarationEditor
{
    /// <summary>
    /// The declaration part of an editor (e.g. of a POU): the declarations as text, or as the table of the table
    /// declaration editor; one of the two is shown.
    /// </summary>
    public class SwitchableDeclarationEditor : UserControl, ISwitchableDeclarationEditor, IEditorView
    {
        readonly TextBox _text = new TextBox { Multiline = true, Dock = DockStyle.Fill };
        readonly TabularDeclarationEditor _table = new TabularDeclarationEditor { Dock = DockStyle.Fill };

        public SwitchableDeclarationEditor(IEditor editor)
        {
            Editor = editor;
            Controls.Add(_text);
            Controls.Add(_table);
            TableShown = true;
        }

        /// <summary>The editor whose declarations are shown.</summary>
        public IEditor Editor { get; }

        /// <summary>The table declaration editor.</summary>
        public TabularDeclarationEditor Table
        {
            get { return _table; }
        }

        public bool TableShown
        {
            get { return _table.Visible; }
            set
            {
                _table.Visible = value;
                _text.Visible = !value;
            }
        }
    }
}
