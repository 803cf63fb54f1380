// Stand-in of the host (IDE core) type ISubmoduleConverter : a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter
{
    /// <summary>
    /// Converts one submodule: the import fills the IO data and the texts, then asks for the
    /// device files.
    /// </summary>
    public interface ISubmoduleConverter
    {
        IIoData IoData { get; }

        /// <summary>Adds the text of a text id in a language (e.g. "en-en").</summary>
        void AddLangResource(string langKey, string textID, string txt);

        /// <summary>
        /// Writes the device files of the submodule (described by the native description file
        /// nativeDesc) into a folder of its own; fileRefs gives them by file id. Returns the hash of
        /// the configuration.
        /// </summary>
        string GenerateDevice(string nativeDesc, string deviceName, string submoduleID, out Dictionary<string, string> fileRefs);

        /// <summary>Removes the files written.</summary>
        void CleanUp();
    }
}
