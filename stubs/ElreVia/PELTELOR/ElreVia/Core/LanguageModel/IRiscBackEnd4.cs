// Stand-in of the host (IDE core) type IRiscBackEnd4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEnd4 : IRiscBackEnd3
    {
        bool GetProperty(CodegeneratorProperties cgpProperty);

        /// <summary>Calls the address in the register, noting exception information when asked.</summary>
        void CodeCall(IRegister RegAddress, bool bExternal, bool bGenerateExceptionInfo);
    }
}
