// Stand-in of the host (IDE core) type IRiscRelocationList: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The places of a code that hold an absolute address of a data area (patched when the code is placed).</summary>
    public interface IRiscRelocationList
    {
        /// <summary>The 32-bit word at the code offset holds an address in the area.</summary>
        void AddRelocation(int nArea, int nCodeOffset);
    }
}
