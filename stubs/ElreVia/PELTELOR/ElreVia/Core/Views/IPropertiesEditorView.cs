// Stand-in of the host (IDE core) type IPropertiesEditorView: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>
    /// A page of an object's properties dialog. The dialog is its editor (<see cref="Initialize"/>): the page reads and
    /// changes the object through it, and the dialog stores the object when it is closed with OK.
    /// </summary>
    public interface IPropertiesEditorView : IEditor
    {
        /// <summary>Hands the page the dialog it works through.</summary>
        void Initialize(IEditor editor);

        /// <summary>The page's control.</summary>
        System.Windows.Forms.Control Control { get; }

        /// <summary>Shows the object's values anew.</summary>
        void Reload();

        void SetObject(int nProjectHandle, Guid objectGuid);
    }
}
