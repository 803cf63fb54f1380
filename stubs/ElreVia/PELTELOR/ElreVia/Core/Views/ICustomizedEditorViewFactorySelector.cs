// Stand-in of the host (IDE core) type ICustomizedEditorViewFactorySelector: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>A plug-in that edits the list of editor view factories offered for an object type.</summary>
    public interface ICustomizedEditorViewFactorySelector
    {
        void EditEditorViewFactoryList(List<Guid> factories, Type objectType, Type[] embeddedObjectTypes);
    }
}
