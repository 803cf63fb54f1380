// Stand-in of the host (IDE core) type IDynamicInterfaceInstanceWatchVarDescription: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.WatchList
{
    /// <summary>Describes a temporary watch variable for the instance at an address.</summary>
    public interface IDynamicInterfaceInstanceWatchVarDescription
    {
        void Initialize(Guid applicationGuid, string stQualifiedApplicationName, ulong ulAddress, bool bReference, ISignature signature, string stExpression);
    }
}
