using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager
{
	/// <summary>
	/// Represents access to the test repository via the public API.
	/// </summary>
    [ReleasedInterface()]
    public interface ITestManager2 : ITestManager
    {
		/// <summary>
		/// Imports a test repository from a 3.4 repository, adjusting content (e.g. folder structure) and adding a meta data file.
		/// </summary>
		/// <param name="stOriginalLocation">Original repository location</param>
		/// <param name="stDestinationLocation">Destination of the converted repository</param>
		/// <param name="callback">Feedback callback accepting status messages regarding the conversion</param>
		ITestRepository ImportRepository(string stOriginalLocation, string stDestinationLocation, RepositoryConversionCallback callback);

		/// <summary>
		/// Upgrades a test repository of an older version to the current version.
		/// </summary>
		/// <param name="stLocation">The repository location.</param>
		/// <param name="callback">A progress callback, may be null.</param>
		/// <returns>The upgraded repository, null if not upgradable.</returns>
		ITestRepository UpgradeRepository(string stLocation, RepositoryConversionCallback callback);
    }
}
