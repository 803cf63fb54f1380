// Stand-in of the host (IDE core) type ILibManEditorExtension: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibManEditorExtension
    {
        /// <summary>Called once with the editor the extension belongs to.</summary>
        void Initialize(ILibManEditor editor);

        /// <summary>The extra pages the extension shows in the editor, or null.</summary>
        IEnumerable<ILibManEditorExtensionPage> Pages { get; }

        void Reload();

        void Save(bool bCommit);
    }
}
