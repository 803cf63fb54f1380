// Stand-in of the host (IDE core) type IRiscBackEndDirectCall: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A back end that calls POUs at addresses fixed when the code is placed.</summary>
    public interface IRiscBackEndDirectCall
    {
        /// <summary>Loads the address of the POU of the signature into the register (patched when placed).</summary>
        void CodeGenerateAbsoluteCallRelocation(IRegister RegDest, int nSignatureId);
    }
}
