namespace CodeBase.CommonInterfaces
{
	using PELTELOR.ElreVia.Core.LanguageModel;

	/// <summary>
	/// Store and retrieve the IdentifierInfo directly from Buffer without go to disk. (Info from project.db3).
	/// </summary>
	public interface IPerformanceBuffer
	{
		/// <summary>
		/// Get a stored IdentifierInfo from Buffer.
		/// </summary>
		/// <param name="accessPath">Identifier access path.</param>
		/// <returns>IdentifierInfo.</returns>
		IIdentifierInfo GetStoredIdentifierInfo(string accessPath);

		/// <summary>
		/// Store a IdentifierInfo into a buffer.
		/// </summary>
		/// <param name="accessPath">Identifier access path.</param>
		/// <param name="identifierInfo">IdentifierInfo instance.</param>
		void StoreIdentifierInfo(string accessPath, IIdentifierInfo identifierInfo);
	}
}
