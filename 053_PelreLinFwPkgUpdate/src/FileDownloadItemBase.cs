/*
 * Base for single-file download entries. The download command first checks whether the target file
 * already exists with a matching MD5 and asks before overwriting it. It then hands the URI, a temp
 * path and this item to the view model's download manager, and copies the finished temp file to
 * the final path. PreDownloading and PostDownloading bracket each attempt, resetting state and
 * raising notifications so that HasError and IsFileExist refresh. Cancelling only sets Aborting.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;

using GalaSoft.MvvmLight.Command;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FwPkg.Update
{
	/// <summary>
	/// This class stores firmware downloading status and data
	/// </summary>
	internal abstract class FileDownloadItemBase : DownloadItemBase, IFileDownloadItem
	{
		protected readonly IOnlineDownloadVM _onlineDownloadVM;
		/// <summary>
		/// Expected lowercase hex digest with no dashes; a null or whitespace value turns off the
		/// hash check in IsFileExist.
		/// </summary>
		protected readonly string _md5 = null;
		/// <summary>
		/// Used only as the temp file name inside the system temp folder.
		/// </summary>
		protected readonly string _fileName;

		public FileDownloadItemBase(IOnlineDownloadVM onlineDownloadVM, string md5, string fileName)
		{
			_onlineDownloadVM = onlineDownloadVM;
			_md5 = md5;
			_fileName = fileName;
		}

		public virtual DownloadState State { get; set; }

		public int MaxProgress { get; } = 100;

		private int _progressPercentage;
		public int ProgressPercentage
		{
			get { return _progressPercentage; }
			set { Set<int>(ref _progressPercentage, value); }
		}
		public void SetProgressPercentage(int progressPercentage)
		{
			ProgressPercentage = progressPercentage;
		}

		private string _errorMsg = string.Empty;
		public virtual string ErrorMessage
		{
			get
			{
				return _errorMsg;
			}
			set
			{
				Set<string>(ref _errorMsg, value);
			}
		}

		public virtual void SetErrorMessage(string msg)
		{
			ErrorMessage = msg;
		}

		public virtual bool HasError
		{
			get
			{
				// Any state other than these four counts as an error.
				return State != DownloadState.NONE && State != DownloadState.DOWNLOADING
					&& State != DownloadState.DOWNLOAD_FINISHED && State != DownloadState.CANCELED;
			}
		}


		private bool _isDownloading = false;
		public override bool IsDownloading
		{
			get
			{
				return _isDownloading;
			}
			protected set
			{
				Set<bool>(ref _isDownloading, value);
				// IsFileExist depends on IsDownloading, so bindings are told to re-read it
				// whenever this flag changes.
				RaisePropertyChanged("IsFileExist");
			}
		}

		public abstract string GetFilePath();
		protected abstract Uri GetDownloadFileUri();

		protected virtual string GetLocalFileMd5(string filePath)
		{
			// Hashes on a pool thread but blocks on Result, so the caller still waits. It returns
			// empty when the file is missing or can't be read. BitConverter output such as "AB-CD"
			// becomes "abcd".
			return Task.Run(() =>
			{
				if (!System.IO.File.Exists(filePath))
				{
					return string.Empty;
				}
				try
				{
					using (var md5 = MD5.Create())
					{
						using (var stream = File.Open(filePath, FileMode.Open))
						{
							var hash = md5.ComputeHash(stream);
							return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
						}
					}
				}
				catch (System.Exception ex)
				{
					log.Error("calculate local file md5 failed with exception " + ex.Message);
					return string.Empty;
				}
			}).Result;
		}

		public virtual bool IsFileExist
		{
			get
			{
				var filePath = GetFilePath();
				var localMd5 = GetLocalFileMd5(filePath);
				// The compare is ordinal and case-sensitive, so _md5 must be lowercase hex to
				// match the local digest.
				return !IsDownloading && File.Exists(filePath) && (string.IsNullOrWhiteSpace(_md5) || string.Compare(localMd5, _md5) == 0);
			}
		}

		protected virtual void PreDownloading()
		{
			State = DownloadState.NONE;
			IsDownloading = true;
			Aborting = false;
			ProgressPercentage = 0;
			ErrorMessage = string.Empty;
			// HasError is computed from State and never notified when State changes, so it is
			// raised explicitly here and after the download.
			RaisePropertyChanged("HasError");
		}

		protected virtual void PostDownloading()
		{
			Aborting = false;
			IsDownloading = false;
			RaisePropertyChanged("HasError");
		}

		public RelayCommand DownloadBtnClickCommand
		{
			get
			{
				// Each get builds a new command object.
				return new RelayCommand(OnDownloadBtnClick);
			}
		}

		protected async void OnDownloadBtnClick()
		{
			// When a matching file already exists, only a Yes answer goes on to overwrite it; any
			// other answer ends the click.
			if (IsFileExist && PromptFileExistMessage() != MessageBoxResult.Yes)
			{
				return;
			}

			Uri downloadFileUri = GetDownloadFileUri();
			// A null URI returns before any state is reset, so IsDownloading stays false.
			if (downloadFileUri == null)
			{
				return;
			}
			PreDownloading();
			var tempPath = GetTempFile();
			try
			{
				// A false result skips the copy and sets no error state here.
				if (await _onlineDownloadVM.DownloadManager.DownloadFileAsync(downloadFileUri, tempPath, this))
				{
					var filePath = GetFilePath();
					// Creates any missing target folders; an exception from here or from the copy
					// is reported as a copy failure.
					Directory.CreateDirectory(Path.GetDirectoryName(filePath));
					File.Copy(tempPath, filePath, true);
					File.Delete(tempPath);
				}
			}
			catch (System.Exception ex)
			{
				State = DownloadState.DOWNLOAD_ERROR;
				SetErrorMessage(Resources.ONLINE_DOWNLOAD_ERROR_FAIL_COPY);
				log.Error("Downloading firmware file failed with exception " + ex.Message);
			}
			finally
			{
				// Runs even after an exception, so IsDownloading and Aborting are cleared on every
				// path.
				PostDownloading();
			}
		}

		protected MessageBoxResult PromptFileExistMessage()
		{
			var result = MessageBoxResult.None;
			if (_onlineDownloadVM.Owner == null)
			{
				result = MessageBox.Show(Resources.ONLINE_DOWNLOAD_WINDOW_FILE_EXISTS_WARNING, Resources.PRODUCT_NAME,
												   MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
			}
			else
			{
				result = MessageBox.Show(_onlineDownloadVM.Owner, Resources.ONLINE_DOWNLOAD_WINDOW_FILE_EXISTS_WARNING, Resources.PRODUCT_NAME,
												   MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
			}
			return result;
		}

		protected virtual string GetTempFile()
		{
			// Items with the same file name resolve to the same temp path.
			return Path.Combine(Path.GetTempPath(), _fileName);
		}

		public RelayCommand CancelBtnClickCommand
		{
			get
			{
				return new RelayCommand(OnCancelBtnClick);
			}
		}

		private void OnCancelBtnClick()
		{
			CancelDownload();
		}

		public override void CancelDownload()
		{
			// Only sets the flag; nothing is stopped directly here.
			Aborting = true;
		}


	}
}
