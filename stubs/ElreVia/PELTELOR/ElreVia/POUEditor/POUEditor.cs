// Stand-in of the host (IDE core) type POUEditor: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.POUEditor
{
    /// <summary>
    /// The editor view of a POU. The stand-in edits the POU's text: <see cref="Text"/> is what the
    /// user typed, <see cref="SavedText"/> what the last save wrote to the object.
    /// </summary>
    public class POUEditor : IPOUEditor, IEditor, IView
    {
        readonly TabularDeclarationEditor.SwitchableDeclarationEditor _interfaceEditorView;

        public POUEditor()
        {
            _interfaceEditorView = new TabularDeclarationEditor.SwitchableDeclarationEditor(this);
        }

        /// <summary>The declaration part of the editor (text or table).</summary>
        public TabularDeclarationEditor.SwitchableDeclarationEditor InterfaceEditorView
        {
            get { return _interfaceEditorView; }
        }

        /// <summary>The view of the implementation part; the stand-in sets none unless a caller gives one.</summary>
        public IEditorView ImplementationEditorView { get; set; }

        public string Text { get; set; }

        public string SavedText { get; private set; }

        public Guid ObjectGuid { get; set; }

        public int ProjectHandle { get; set; }

        public void Save(bool bCommit)
        {
            SavedText = Text;
        }

        public IMetaObject GetObjectToRead()
        {
            throw new NotSupportedException("The stand-in POU editor holds no object.");
        }

        public IMetaObject GetObjectToModify()
        {
            throw new NotSupportedException("The stand-in POU editor holds no object.");
        }
    }
}
