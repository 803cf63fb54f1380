namespace PELTELOR.ElreVia.Store
{
	/// <summary>State of the download manager: Initialized when it can take the next download.</summary>
	internal enum DownloadState
	{
		Initialized,
		Downloading
	}
}
