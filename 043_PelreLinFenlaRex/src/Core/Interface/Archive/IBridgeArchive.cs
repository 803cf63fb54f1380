/*
 * Bridge archive that ConvertFrom rebuilds from an instance GUID alone.
 */
using System;

namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface IBridgeArchive: IDeltaArchive
    {
        IBridgeArchive ConvertFrom(Guid instanceGuid);
    }
}
