using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// Factory to create the library referenece of the test script
    /// </summary>
    [ReleasedInterface()]
    public interface ILibraryReferenceFactory
    {
		/// <summary>
		/// Create a LibraryReference
		/// </summary>
		/// <param name="libName">name of the library</param>
		/// <param name="libVersion">version of the library</param>
		/// <param name="libCompany">company of the library</param>
		/// <returns></returns>
		[ReleasedAPI("2.3.0.0")]
        ILibraryReference2 CreateLibraryReference(string libName, string libVersion, string libCompany);
    }
}
