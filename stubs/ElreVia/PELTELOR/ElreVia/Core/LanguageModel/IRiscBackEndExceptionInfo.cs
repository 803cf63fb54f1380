// Stand-in of the host (IDE core) type IRiscBackEndExceptionInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A back end that can note exception information at calls.</summary>
    public interface IRiscBackEndExceptionInfo
    {
        void CodeCall(IRegister RegAddress, bool bExternal, bool bGenerateExceptionInfo);
    }
}
