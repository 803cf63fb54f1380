namespace PelreLin.FwPkg.Update
{
	/// <summary>
	/// This class stores firmware server options: server name and server download HTTP Uri
	/// </summary>
	internal class ServerItem
	{
		/// <summary>
		/// Pairs a server base URL with the region it belongs to.
		/// </summary>
		internal ServerItem(string serverUrl, OnlineDownloadServerType type)
		{
			this.ServerUrl = serverUrl;
			this.ServerType = type;
		}

		public string ServerUrl { get; }
		public OnlineDownloadServerType ServerType { get; }
	}


}
