// Stand-in of the host (IDE core) type IRiscBackEnd5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEnd5 : IRiscBackEnd4
    {
        /// <summary>The alignment of string constants in the code.</summary>
        int StringConstantAlignment { get; }

        /// <summary>Loads the address of the string constant (its bytes as the compiler encoded them).</summary>
        void CodeLoadStringByteArray(string st, byte[] bytes, TypeClass tc, IRegister RegDest);
    }
}
