/*
 * Groups child download items. It counts as downloading while any child is, ignores direct sets of
 * that flag, and cancels by flagging itself and then each child.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace PelreLin.FwPkg.Update
{
	internal class ParentDownloadItemBase : DownloadItemBase
	{
		public ObservableCollection<IDownloadItem> Children { get; } = new ObservableCollection<IDownloadItem>();

		public override bool IsDownloading
		{
			get { return Children.Any(item => item.IsDownloading); }
			protected set { }
		}
		public bool HasChildren
		{
			get { return Children.Any(); }
		}
		public override void CancelDownload()
		{
			Aborting = true;
			foreach (var child in Children)
			{
				child.CancelDownload();
			}
		}
		public ParentDownloadItemBase() { }
	}
}
