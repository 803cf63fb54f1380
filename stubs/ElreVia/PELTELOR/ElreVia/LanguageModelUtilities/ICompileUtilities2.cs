// Stand-in of the host (IDE core) type ICompileUtilities2: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICompileUtilities2 : ICompileUtilities
    {
        /// <summary>What the compiled application holds at the code location (reached from the caller location).</summary>
        IDataLocationInformation GetInformationForDataLocation(Guid applicationGuid, DataLocation programLocation, DataLocation callerLocation, bool bWithPosition);
    }
}
