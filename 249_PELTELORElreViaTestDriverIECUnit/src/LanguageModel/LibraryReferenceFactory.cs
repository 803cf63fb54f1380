/*
 * Creates library references for callers that know only the ILibraryReference2 interface. It
 * passes name, version and company unchanged to the internal LibraryReference constructor.
 */
#region using

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager;

#endregion using

// ReSharper disable CheckNamespace

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.LanguageModel
{
    [TypeGuid("{9D5DC131-7C69-4513-9981-233FD15BB370}")]
    public class LibraryReferenceFactory : ILibraryReferenceFactory
    {
        public PELTELOR.ElreVia.TestManager.Storage.ILibraryReference2 CreateLibraryReference(string libName, string libVersion, string libCompany)
        {
            return new PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.LanguageModel.LibraryReference(libName, libVersion, libCompany);
        }
    }
}
