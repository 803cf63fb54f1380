// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Copies project objects to a memory stream and pastes them back.</summary>
    public interface IMemStreamHelper
    {
        MemoryStream CopyToStream(IList<Guid> objGuidList);
        bool PasteFromStream(MemoryStream streamObj, Guid parentGuid, EventHandler<PSPasteEventArgs> pasteEventHandler = null, EventHandler<PSPasteConflictEventArgs> pasteConflictEventHandler = null);
        bool CanPasteFromStream(Guid parentGuid, MemoryStream streamObj);
    }
}
