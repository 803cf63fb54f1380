// Stand-in of the host (IDE core) type IDtmImportExport: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>Export of a device's DTM data to a file and import of such a file as a new device.</summary>
    public interface IDtmImportExport
    {
        bool DtmExport(int nProjectHandle, Guid objectGuid, bool bSilent, string stAbsoluteDirectoryPath, string stFileName, out string stError);

        bool DtmImport(int nProjectHandle, Guid parentObjectGuid, bool bSilent, string stAbsoluteFilePath, out Guid newObjectGuid, out string stError);
    }
}
