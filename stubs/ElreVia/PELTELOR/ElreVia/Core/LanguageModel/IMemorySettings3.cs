// Stand-in of the host (IDE core) type IMemorySettings3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IMemorySettings3 : IMemorySettings
    {
        /// <summary>Whether bit and word addresses count in words (%MX1.3 is bit 3 of word 1).</summary>
        bool BitWordAddressing { get; }
    }
}
