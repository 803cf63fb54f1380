// Stand-in of the host (IDE core) type IPreCompileUtilities8: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IPreCompileUtilities8
    {
        /// <summary>The expression prefixed with the path of the application (so that it names the variable of that application).</summary>
        string AddDeviceApplicationPrefix(string stExpression, Guid applicationGuid);
    }
}
