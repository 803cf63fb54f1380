// Stand-in of the host (IDE core) type IWorkspaceEditor: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.WorkspaceEditor
{
    /// <summary>The dialog of the project settings (the workspace object): pages, one of them selected first.</summary>
    public interface IWorkspaceEditor : IEditor
    {
        /// <summary>The editor of the workspace object the dialog shows.</summary>
        IEditor Editor { get; }

        /// <summary>Selects the page of that editor guid when the dialog opens.</summary>
        void InitializeSelection(Guid pageEditorGuid);

        Form Form { get; }
    }
}
