// Stand-in of the host (IDE core) type IRegister2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A register that can be copied (for a trial generation on a copy of the register manager).</summary>
    public interface IRegister2 : IRegister
    {
        /// <summary>A new register of the same kind and number with the same use count (without its partner).</summary>
        IRegister Clone();
    }
}
