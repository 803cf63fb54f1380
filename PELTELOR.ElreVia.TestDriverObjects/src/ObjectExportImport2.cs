// Written for this build: the object driver's access to the host's object import (not shipped with 252). The import of
// native export files and of PLCopenXML files is a host plug-in that the stand-in host does not have: after the file is
// checked, the import is refused, and ImportObject reports it as a failed import.
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestDriverObjects
{
    static class ObjectExportImport2
    {
        public static void ImportNativeXML(NativeImportProgressReporter reporter, string stFileName, int nProjectHandle, ISVNode parentNode, bool bInteractiveConflicts)
        {
            CheckFile(stFileName);
            throw new NotSupportedException("The host has no import of native export files.");
        }

        public static void ImportPLCopenXML(PLCopenXMLImportReporter reporter, string stFileName, int nProjectHandle, ISVNode parentNode, bool bInteractiveConflicts)
        {
            CheckFile(stFileName);
            throw new NotSupportedException("The host has no import of PLCopenXML files.");
        }

        static void CheckFile(string stFileName)
        {
            if (!File.Exists(stFileName))
                throw new FileNotFoundException("The file to import does not exist.", stFileName);
        }
    }
}
