// Missing code of the IEC unit test family (its shared contracts, not shipped in any part; 197 and 249 use them),
// written for this build with only the members its callers use.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest
{
    /// <summary>Generates test POUs: the POU first, its methods once it is in the project.</summary>
    public interface ITestPouFactory
    {
        Guid Namespace { get; }
        string ObjectBaseName { get; }
        Type ObjectType { get; }
        Type[] EmbeddedObjectTypes { get; }
        bool ValidateAttribute(string attributeValue, string attributeName, out string errorMessage);
        bool ValidatePouName(string pouName, out string errorMessage);
        bool AcceptsParentObject(IObject parentObject);
        IObject CreateTestPou(ITestPouFactoryArguments arguments);
        void AddTestPouMethods(int nProjectHandle, Guid testPouObjectGuid);
        void AddOrUpdateRequiredLibraries(int nProjectHandle, Guid testPouObjectGuid);
    }
}
