// Stand-in of the host (IDE core): members of language model types that 079 calls, as extension members (the stand-in's interfaces have implementers without them).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Members of language model types that 079 calls, on the faces the stand-in has.</summary>
    public static class LanguageModel079Extensions
    {
        extension(ILanguageModelManager languageModelMgr)
        {
            /// <summary>The precompiled signature of the object, or null (its precompile context is not asked for).</summary>
            public ISignature FindSignature(Guid objectGuid)
            {
                IPreCompileContext context;
                return languageModelMgr.FindSignature(objectGuid, out context);
            }
        }
    }
}
