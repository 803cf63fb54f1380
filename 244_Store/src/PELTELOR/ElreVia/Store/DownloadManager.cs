using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.Store
{
	/// <summary>
	/// Downloads the packages of the store, one at a time, with the progress dialog, and installs
	/// them through the host's package engine.
	/// </summary>
	internal class DownloadManager
	{
		private static readonly DownloadManager s_instance = new DownloadManager();

		/// <summary>The file each URI was downloaded to.</summary>
		private readonly Dictionary<Uri, string> _downloadedFiles = new Dictionary<Uri, string>();

		private DownloadState _downloadState = DownloadState.Initialized;

		private DownloadManager()
		{
		}

		public static DownloadManager Instance()
		{
			return s_instance;
		}

		/// <summary>Downloading while a download or installation runs, else Initialized.</summary>
		public DownloadState Downloadstate
		{
			get { return _downloadState; }
		}

		/// <summary>Where the packages are downloaded to.</summary>
		public static string DownloadFolder
		{
			get { return Path.Combine(Path.GetTempPath(), "ElreViaStore"); }
		}

		/// <summary>
		/// Downloads the package into the download folder, showing the progress dialog over the
		/// owner; with bInstall it is then installed for every profile. Returns the installed
		/// package, or null when it was only downloaded, cancelled or failed (a failure is reported
		/// to the message service).
		/// </summary>
		public IPackageInstallationInfo Download(Uri uri, IWin32Window owner, bool bInstall)
		{
			if (uri == null)
				throw new ArgumentNullException("uri");
			_downloadState = DownloadState.Downloading;
			try
			{
				string stFile = DownloadFile(uri, owner);
				if (stFile == null || !bInstall)
					return null;
				return Install(stFile);
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
				return null;
			}
			finally
			{
				_downloadState = DownloadState.Initialized;
			}
		}

		/// <summary>
		/// The licence kind of a downloaded product: the element License (SCL or RL) in the
		/// General section of the package manifest. Null when the URI was not downloaded or the
		/// package names no licence.
		/// </summary>
		public UpdateInfo ReadUpdateInfo(Uri uri)
		{
			string stFile;
			if (uri == null || !_downloadedFiles.TryGetValue(uri, out stFile) || !File.Exists(stFile))
				return null;
			using (ZipArchive archive = ZipFile.OpenRead(stFile))
			{
				ZipArchiveEntry entry = archive.GetEntry("package.manifest");
				if (entry == null)
					return null;
				XElement general;
				using (Stream manifest = entry.Open())
					general = XElement.Load(manifest).Element("General");
				string stLicense = general == null ? null : (string)general.Element("License");
				UpdateInfo.LicenseType license;
				if (string.IsNullOrEmpty(stLicense) || !Enum.TryParse(stLicense, true, out license))
					return null;
				return new UpdateInfo(license);
			}
		}

		/// <summary>Shows the installed packages.</summary>
		public void ShowPackageManager()
		{
			StringBuilder builder = new StringBuilder();
			foreach (IPackageInstallationInfo info in PackageEngine.GetInstalledPackages())
				builder.AppendLine(string.Format("{0} {1}", info.Name, info.Version));
			APEnvironment.Engine.MessageService.Information(builder.ToString());
		}

		private static IPackageEngine9 PackageEngine
		{
			get { return PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IPackageEngine9>(); }
		}

		/// <summary>The downloaded file, or null when the user cancelled.</summary>
		private string DownloadFile(Uri uri, IWin32Window owner)
		{
			Directory.CreateDirectory(DownloadFolder);
			string stFile = Path.Combine(DownloadFolder, Path.GetFileName(Uri.UnescapeDataString(uri.Segments.Last())));
			bool bDone = false;
			AsyncCompletedEventArgs result = null;
			using (WebClient client = new WebClient())
			using (ProgressDialog dialog = new ProgressDialog())
			{
				if (!string.IsNullOrEmpty(OptionsHelper.ProxyUri))
					client.Proxy = new WebProxy(OptionsHelper.ProxyUri, true, new string[] { "" }, new NetworkCredential(OptionsHelper.ProxyUsername, OptionsHelper.ProxyPassword));
				client.DownloadProgressChanged += (sender, e) => dialog.UpdateProgress(Math.Max(0, Math.Min(100, e.ProgressPercentage)), 100);
				client.DownloadFileCompleted += (sender, e) => { result = e; bDone = true; };
				dialog.Show(owner);
				client.DownloadFileAsync(uri, stFile);
				while (!bDone)
				{
					if (dialog.Canceled)
						client.CancelAsync();
					Application.DoEvents();
					Thread.Sleep(20);
				}
				dialog.Close();
			}
			if (result.Cancelled)
				return null;
			if (result.Error != null)
				throw result.Error;
			_downloadedFiles[uri] = stFile;
			return stFile;
		}

		private static IPackageInstallationInfo Install(string stFile)
		{
			IPackageEngine9 engine = PackageEngine;
			IPackage package;
			using (FileStream stream = File.OpenRead(stFile))
				package = engine.LoadCompressedPackage(stream);
			IPackageInstallationContext context = engine.CreateContext(package, InstallationMode.NovicePerMachine, false, stFile);
			context.SelectTypical();
			foreach (string stProfile in context.CalculatePossibleTargetProfiles().ToList())
				context.SelectTargetProfile(stProfile, true);
			if (!engine.Install(context))
				throw new InvalidOperationException(string.Format("The package {0} could not be installed.", package.Name));
			engine.ExecutePostInstallActions(context);
			return engine.GetInstalledPackages().FirstOrDefault(p => p.Id == package.Id && p.Version == package.Version);
		}
	}
}
