// Stand-in of the host (IDE core) type IRiscBackEnd9: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEnd9 : IRiscBackEnd8
    {
        /// <summary>Saves what a call destroys; returns what FinishCall restores.</summary>
        object PrepareCall(bool bExternal);

        void FinishCall(bool bExternal, object oSaved);
    }
}
