/*
 * Abstract base for download entries shown in the UI. It holds a display name that raises change
 * notifications, and declares downloading and abort flags that subclasses set. It also declares a
 * cancel operation and one logger shared by every subclass.
 */
using System.Reflection;
using GalaSoft.MvvmLight;

using PelreLin.FenlaRex.ControlLib;


namespace PelreLin.FwPkg.Update
{
	/// <summary>
	/// This class stores firmware downloading status. 
	/// </summary>
	internal abstract class DownloadItemBase : ValidatableObservableObject, IDownloadItem
	{
		private string _displayName;

		public string DisplayName
		{
			get { return _displayName; }
			set { Set<string>(ref _displayName, value); }
		}

		public abstract bool IsDownloading { get; protected set; }

		public virtual bool Aborting { get; protected set; }

		public abstract void CancelDownload();

		protected DownloadItemBase() { }
		protected static readonly log4net.ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	}
}
