// Stand-in of the host (IDE core) type ICodeRelocater: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Patches the absolute data addresses in a code when it is placed.</summary>
    public interface ICodeRelocater
    {
        /// <summary>Adds the base address of the data to the 32-bit word at the code offset.</summary>
        void DoRelocation(Stream bytestream, int uiCodeOffset, int uiDataBaseAddress);
    }
}
