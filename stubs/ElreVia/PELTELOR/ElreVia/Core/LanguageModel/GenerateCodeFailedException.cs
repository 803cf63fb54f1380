// Stand-in of the host (IDE core) type GenerateCodeFailedException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The code of an application could not be generated (e.g. before a login).</summary>
    public class GenerateCodeFailedException : Exception
    {
        public GenerateCodeFailedException(string stMessage)
            : base(stMessage)
        {
        }
    }
}
