// Written for this build: the memory view's writer of changed bytes to a logged-in application (the part is a fragment of the memory view plug-in).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.MemoryView
{
    /// <summary>Writes raw bytes into the memory areas of an application logged in on a controller.</summary>
    internal static class RawDataLoader
    {
        /// <summary>
        /// Writes each byte to its area and offset; bytes that follow each other in one area go in one request. Throws
        /// when the application is not logged in or the controller's memory ends before a byte.
        /// </summary>
        internal static void WriteToOnlineApplication(IOnlineApplication onlineApplication, IEnumerable<ByteInfo> bytes)
        {
            IOnlineApplication22 app = onlineApplication as IOnlineApplication22;
            if (app == null || !app.IsLoggedIn)
                throw new InvalidOperationException("The application is not logged in.");
            int nPointerSize = (APEnvironment.LanguageModelMgr.GetCompileContext(app.ApplicationGuid) as ICompileContext10)?.PointerSize ?? 4;

            List<ByteInfo> sorted = bytes.OrderBy(b => b.area).ThenBy(b => b.offset).ToList();
            int i = 0;
            while (i < sorted.Count)
            {
                int nEnd = i + 1;
                while (nEnd < sorted.Count && sorted[nEnd].area == sorted[i].area && sorted[nEnd].offset == sorted[nEnd - 1].offset + 1)
                    nEnd++;
                byte[] data = sorted.Skip(i).Take(nEnd - i).Select(b => b.value).ToArray();
                int nWritten = app.WriteToArea(nPointerSize, sorted[i].area, sorted[i].offset, data);
                if (nWritten < data.Length)
                    throw new InvalidOperationException(string.Format("Area {0} cannot be written at offset {1}.", sorted[i].area, sorted[i].offset + nWritten));
                i = nEnd;
            }
        }
    }
}
