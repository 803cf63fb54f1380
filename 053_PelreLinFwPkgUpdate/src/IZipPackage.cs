/*
 * Gives access to a zip archive's entries, either by selection criteria or by listing their names.
 */
using System.Collections.Generic;

namespace PelreLin.FwPkg.Update
{
    public interface IZipPackage
    {
        Ionic.Zip.ZipEntry GetZipEntry(string selectCriteria);

        ICollection<string> EntryFileNames();
    }
}
