namespace PelreLin.FenlaRex.Sdk.Online
{
	/// <summary>
	/// Watch the state of application.
	/// </summary>
	public interface IAppStateWatcher
	{
		/// <summary>
		/// Get the guid of target application.
		/// </summary>
		/// <returns>返回应用程序的guid；如果监控器与应用程序无关，返回Guid.Empty。</returns>
		System.Guid GetAppGuid();
	}
}
