// Missing code of the IEC unit test family (its shared contracts, not shipped in any part; 197 and 249 use them),
// written for this build with only the members its callers use.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest
{
    /// <summary>Generates assertion functions.</summary>
    public interface IAssertionFunctionFactory
    {
        Guid Namespace { get; }
        string ObjectBaseName { get; }
        Type ObjectType { get; }
        Type[] EmbeddedObjectTypes { get; }
        bool AcceptsParentObject(IObject parentObject);
        void AddOrUpdateRequiredLibraries(int nProjectHandle, Guid testPouObjectGuid);
        IObject CreateAssertionFunction(IAssertionFunctionFactoryArguments arguments);
    }
}
