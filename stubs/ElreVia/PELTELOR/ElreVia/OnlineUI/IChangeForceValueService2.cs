// Stand-in of the host (IDE core) type IChangeForceValueService2: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineUI
{
    /// <summary>Second version: the compiled type and the application.</summary>
    public interface IChangeForceValueService2 : IChangeForceValueService
    {
        bool Invoke(string stExpression, ICompiledType type, string stCurrentValue, ref object oPreparedValue, bool bForced, Guid applicationGuid);
    }
}
