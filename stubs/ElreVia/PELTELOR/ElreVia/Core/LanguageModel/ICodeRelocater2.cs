// Stand-in of the host (IDE core) type ICodeRelocater2: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Patches the relocations of a code (of every kind) when it is placed.</summary>
    public interface ICodeRelocater2 : ICodeRelocater
    {
        void DoRelocation(Stream bytestream, IRelocation reloc, int uiDataBaseAddress);
    }
}
