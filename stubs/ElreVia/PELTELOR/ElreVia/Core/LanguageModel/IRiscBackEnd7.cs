// Stand-in of the host (IDE core) type IRiscBackEnd7: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEnd7 : IRiscBackEnd6
    {
        /// <summary>The size an input of an external function takes, or -1 for the default.</summary>
        int GetExternalInputSize(int iIndexInput, IVariable varInput);
    }
}
