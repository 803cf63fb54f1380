// Stand-in of the host (IDE core) type ILibManEditor: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibManEditor : IEditor
    {
        /// <summary>The editor that shows the library manager object.</summary>
        IEditor Editor { get; }

        /// <summary>The library manager object shown, read or to modify.</summary>
        ILibManObject GetLibManObject(bool bToModify);

        /// <summary>Refreshes the views of the editor (after a change of the object made outside it).</summary>
        void RefreshViews();
    }
}
