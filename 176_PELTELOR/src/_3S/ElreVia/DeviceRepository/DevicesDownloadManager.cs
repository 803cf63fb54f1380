/*
 * Downloads device packages over HTTPS and installs them into a repository source through one
 * shared manager. Download goes through each item and tries its URLs in turn. For each URL it
 * appends device.zip, downloads the file to a temp file, extracts it to a fresh temp folder and
 * imports the root device.xml. DownloadFile starts an asynchronous WebClient transfer and polls
 * while pumping UI messages. The WebClient handlers and the certificate callback report to that
 * loop only through the shared progress and error fields, so a second Download is refused while
 * one is running.
 */
using System;
using System.Collections.Generic;
using System.Net;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;
using System.ComponentModel;
using ICSharpCode.SharpZipLib.Zip;
using PELTELOR.ElreVia.Core;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using PELTELOR.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.DeviceRepository
{
	#region Device package download manager class

	/// <summary>
	/// Class to download device packages from the download servers
	/// and to install them into the device repository
	/// </summary>
	public class DevicesDownloadManager
	{
		#region Properties

		/// <summary>
		/// Method to get the valid instance of the device download manager
		/// and to create an instance if an instance is not yet created
		/// </summary>
		/// <returns>Current (new) device download manager instance</returns>
		public static DevicesDownloadManager Instance()
		{
			// Creates the instance on the first call and returns the same one afterwards.
			if (s_instance == null)
				s_instance = new DevicesDownloadManager();

			return s_instance;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Download devices
		/// </summary>
		/// <param name="source">Repository source to install the devices to</param>
		/// <param name="items">List of devices to download</param>
		/// <param name="cb">Progress callback</param>
		public void Download(IRepositorySource source, DeviceDownloadItem[] items, IProgressCallback cb)
		{
			// DownloadFile pumps UI messages, so another call can arrive on the same thread while
			// a download runs. Such a call shows an error and returns without changing any item.
			if (_bDownloadInProgress)
			{
				APEnvironment.MessageService.Error(Strings.DownloadInProgress, "DownloadInProgress");
				return;
			}

			try
			{
				_bDownloadInProgress = true;
				// The callback is attached for the whole run and removed in finally. Besides
				// rejecting a bad certificate, it sets _bDownloadError, which ends the polling
				// loop.
				System.Net.ServicePointManager.ServerCertificateValidationCallback += OnValidateRemoteCertificate;
	
				System.Net.ServicePointManager.MaxServicePointIdleTime = 0;

				using (WebClient client = new WebClient())
				{
					// These handlers write the progress, error flag and item state that the
					// polling loop in DownloadFile watches.
					client.DownloadProgressChanged += OnWebClientDownloadProgressChanged;
					client.DownloadFileCompleted += OnWebClientDownloadFileCompleted;
                    client.Headers.Add(USER_AGENT_HEADER, USER_AGENT);
					#region download devices and install them

					for (int i = 0; i < items.Length; i++)
						items[i].DownloadState = DevicesDownloadState.Pending;

					for (int i = 0; i < items.Length; i++)
					{
						// Once the callback reports an abort, each remaining item is marked
						// Canceled without any download attempt.
						if (cb.Aborting)
						{
							// set device download state to 'canceled'
							items[i].DownloadState = DevicesDownloadState.Canceled;
							continue;
						}

						try
						{
							// Each item gets a 100-unit task named by its index. This matches the
							// percentage deltas sent through TaskProgress.
							cb.NextTask(i.ToString(), 100, String.Empty);
							items[i].DownloadState = DevicesDownloadState.Downloading;

							// With no URLs, no attempt is made. The item's outcome then comes only
							// from the abort and _bDownloadError checks below.
							if (items[i].DownloadInfo.Length > 0)
							{
								// try all URL's until the device was installed successfully
								foreach (DevicesDownloadInfo downloadInfo in items[i].DownloadInfo)
								{

									if (cb.Aborting)
									{
										// exit the loop for trying URL's
										break;
									}

									// A null URL fails this attempt. The next URL resets the flag.
									if (downloadInfo.DownloadUrl == null)
									{
										_bDownloadError = true;

									}
									else
									{
										_bDownloadError = false;
										_currentDownloadProgressPercentage = 0;
										_nLastDownloadProgressPercentageReported = 0;
										LList<DevicesDownloadInfo> additionalDownloadUrls = new LList<DevicesDownloadInfo>();

										// Make sure that the download URL ends with "/" (for querying the device package)
										string urlPath = downloadInfo.DownloadUrl.AbsoluteUri.TrimEnd(new char[] { '\\', '/' }) + "/";
										
										Uri downloadUrl = new Uri(urlPath);

										downloadUrl = new Uri(downloadUrl, "device.zip");

										additionalDownloadUrls.Add(new DevicesDownloadInfo(downloadUrl));

										foreach (DevicesDownloadInfo ddiUpd in additionalDownloadUrls)
										{
											// download to temp file
											string stFile = System.IO.Path.GetTempFileName();
											try
											{
												// The result is true only when the completed handler
												// marked the item DownloadFinished. An abort or
												// error falls through and sets _bDownloadError.
												if (DownloadFile(client, ddiUpd.DownloadUrl, stFile, ref items[i], i.ToString(), cb, true))
												{

													items[i].DownloadState = DevicesDownloadState.Installing;
													
													// last download process finished
													// extract all files to a new temporary directory
													string dir = System.IO.Path.GetTempPath();

													try
													{
														// Each archive is unpacked into its own GUID-named
														// folder under the temp path.
														ZipFile zip = new ZipFile(stFile);
														dir = System.IO.Path.Combine(dir, Guid.NewGuid().ToString());
														FileSystemHelper.CreateDirectoryIfNotExisting(dir);

														string stDeviceXML = String.Empty;

														foreach (ZipEntry ze in zip)
														{
															// Entries whose resolved path falls outside the
															// extraction folder, such as names with '..'
															// segments, are skipped.
															string path = dir + "\\" + ze.Name;
															if (!IsPathInsideDirectory(dir, path))
																continue;
															if (ze.Name.EndsWith("/") || ze.Name.EndsWith("\\"))
															{
																System.IO.Directory.CreateDirectory(path);
																continue;
															}
															System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
															System.IO.Stream stream = zip.GetInputStream(ze);
															System.IO.FileStream targetStream = null;
															targetStream = System.IO.File.Create(path);

															PELTELOR.ElreVia.Compression.Checksums.Crc32 crc = new PELTELOR.ElreVia.Compression.Checksums.Crc32();
															byte[] arr = new byte[64 * 1024];
															int a;
                                                            if (targetStream != null)
                                                            {
                                                                while ((a = stream.Read(arr, 0, arr.Length)) > 0)
                                                                {
                                                                    targetStream.Write(arr, 0, a);
                                                                    crc.Update(arr, 0, a);
                                                                }
                                                                targetStream.Close();
                                                            }


															// Only a device.xml at the archive root matches,
															// compared case-insensitively. If several entries
															// match, the last one wins.
															if (String.Compare(ze.Name, "device.xml", StringComparison.OrdinalIgnoreCase) == 0)
																stDeviceXML = path;

															stream.Close();
														}

														// Without a root device.xml the state stays
														// Installing, so the next URL is still tried.
														if (!String.IsNullOrEmpty(stDeviceXML))
														{
															// install the device package
															if (InstallDevice(stDeviceXML, source))
																items[i].DownloadState = DevicesDownloadState.InstallationFinished;
															else
																items[i].DownloadState = DevicesDownloadState.InstallationError;
														}

														zip.Close();

													}
													finally
													{
														// Deletes the extraction folder, making up to 10
														// attempts with a 250 ms pause after each failed
														// one. That is at most 2.5 s of waiting.
														if (dir != null)
														{
															for (int r = 0; r < 10; r++)
															{
                                                                if (System.IO.Directory.Exists(dir))
                                                                    System.IO.Directory.Delete(dir, true);

                                                                if (!System.IO.Directory.Exists(dir))
																	break;

																System.Threading.Thread.Sleep(250);
															}
														}
													}

													// leave foreach loop, we are finished
													break;
												}

												// download of device file
												// file was not downloaded, try next
												_bDownloadError = true;
											}
											finally
											{
                                                if (stFile != null && System.IO.File.Exists(stFile))
                                                    System.IO.File.Delete(stFile);
											}
										}

										// Only a finished installation stops the URL loop. An
										// installation error or a missing device.xml moves on to
										// the next URL.
										if (items[i].DownloadState == DevicesDownloadState.InstallationFinished)
											break; // this URL was o.k., dont check next URLs								
									}
								}
							}

							// Checked again after the URL loop, so an abort overrides whatever
							// state the item reached, even a finished installation.
							if (cb.Aborting)
							{
								// set device download state to 'canceled'
								items[i].DownloadState = DevicesDownloadState.Canceled;
								continue;
							}

							// On error the task is pushed to 100 so its progress completes. For
							// example, with 40 already reported, TaskProgress receives 60.
							if (_bDownloadError)
							{
								// set device download state to 'download error'
								items[i].DownloadState = DevicesDownloadState.DownloadError;
								_currentDownloadProgressPercentage = 100;

								int percent = _currentDownloadProgressPercentage;
								cb.TaskProgress(i.ToString(), percent - _nLastDownloadProgressPercentageReported);
								_nLastDownloadProgressPercentageReported = percent;
							}

						}
						catch (Exception)
						{
							// set device download state to 'download error'
							items[i].DownloadState = DevicesDownloadState.DownloadError;
							// An exception for one item marks only that item failed, and the loop
							// continues with the next item.
							_currentDownloadProgressPercentage = 100;

							int percent = _currentDownloadProgressPercentage;
							cb.TaskProgress(i.ToString(), percent - _nLastDownloadProgressPercentageReported);
							_nLastDownloadProgressPercentageReported = percent;
						}
					}
					#endregion
				}

			}
			catch (Exception)
			{
				// An exception outside the per-item handler sets every item to DownloadError,
				// including items that had already finished.
				for (int i = 0; i < items.Length; i++)
					items[i].DownloadState = DevicesDownloadState.DownloadError;

			}
			finally
			{
				// Runs whatever happened above, so the flag is cleared and the progress callback
				// is finished even after an exception.
				System.Net.ServicePointManager.ServerCertificateValidationCallback -= OnValidateRemoteCertificate;
				cb.Finish();
				_bDownloadInProgress = false;
			}

		}

		// download a file to a temp location
		private bool DownloadFile(WebClient client, Uri downloadUrl, string stPath, ref DeviceDownloadItem item, string stItem, IProgressCallback cb, bool bReportDownloadProgress)
		{
			// download to this temp file
			try
			{
				if (downloadUrl.Scheme.ToLower() != "https")
					throw new Exception("Unsupported request: " + downloadUrl.ToString());

				// Clears values left by a previous attempt so they cannot end the polling loop
				// early.
				_bDownloadError = false;
				_currentDownloadProgressPercentage = 0;
				_nLastDownloadProgressPercentageReported = 0;

				item.DownloadState = DevicesDownloadState.Downloading;

				client.DownloadFileAsync(downloadUrl, stPath, item);

				// Polls every 100 ms until one of three things happens: the completed handler
				// changes the state, an error is flagged, or an abort sets Canceled. Each poll
				// reports only the growth since the last report.
				while (item.DownloadState == DevicesDownloadState.Downloading && !_bDownloadError)
				{
					if (bReportDownloadProgress)
					{
						int percent = _currentDownloadProgressPercentage;
						cb.TaskProgress(stItem, percent - _nLastDownloadProgressPercentageReported);
						_nLastDownloadProgressPercentageReported = percent;
					}

					if (cb.Aborting)
					{
						// set device download state to 'canceled'
						item.DownloadState = DevicesDownloadState.Canceled;
						client.CancelAsync();
					}

					// Pumps pending messages so that the UI and the WebClient events queued to
					// this thread can run during the wait.
					Application.DoEvents();
					System.Threading.Thread.Sleep(100);
				}

			}
			catch { _bDownloadError = true; }

			// A final report passes on progress made after the last poll.
			if (bReportDownloadProgress)
			{
				int percent = _currentDownloadProgressPercentage;
				cb.TaskProgress(stItem, percent - _nLastDownloadProgressPercentageReported);
				_nLastDownloadProgressPercentageReported = percent;
			}

			// An error leaves the state at Downloading, and a cancel leaves it at Canceled. Both
			// return false.
			return (item.DownloadState == DevicesDownloadState.DownloadFinished);
		}

        private bool OnValidateRemoteCertificate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            // Any SSL policy error rejects the certificate and flags the current download as
            // failed.
            if (error == SslPolicyErrors.None)
                return true;

            _bDownloadError = true;
            return false;
        }

		// update progress bar
		private void OnWebClientDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			_currentDownloadProgressPercentage = e.ProgressPercentage;
		}

		// download completed
		private void OnWebClientDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			DeviceDownloadItem downloadItem = e.UserState as DeviceDownloadItem;

			// A failed transfer only sets the error flag. The item state is left as it was, so
			// DownloadFile returns false.
			if (e.Error != null)
			{
				_bDownloadError = true;
				return;
			}

            // The item comes from the user state passed to DownloadFileAsync. Setting it to
            // DownloadFinished ends the polling loop with success.
            downloadItem.DownloadState = DevicesDownloadState.DownloadFinished;
			_currentDownloadProgressPercentage = 100;
		}

		// checks that a path resolves to a location below the given directory
		private static bool IsPathInsideDirectory(string dir, string path)
		{
			// GetFullPath resolves '..' before the prefix test. The added separator stops a
			// sibling such as C:\T\abc-x from matching C:\T\abc. For example, dir C:\T\g with
			// entry ../x resolves to C:\T\x and fails.
			string baseDir = System.IO.Path.GetFullPath(dir).TrimEnd('\\', '/') + "\\";
			string fullPath = System.IO.Path.GetFullPath(path);
			return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
		}

		private bool InstallDevice(string stFilePath, IRepositorySource source)
		{
			try
			{
                // A non-null import result counts as installed. Exceptions are swallowed and give
                // false.
                if (APEnvironment.DeviceRepository.ImportDeviceNoSaveDeviceCache(stFilePath, source) != null)
					return true;
			}
			catch { }

			return false;
		}

		#endregion


        private const string USER_AGENT = "ELREVIA";
		#region Member variables
        private static readonly string USER_AGENT_HEADER = "user-agent";
		// singleton instance of this class that is the only instance that can
		// be created
		private static DevicesDownloadManager s_instance;

		// indicates if a download process is in progress
		private bool _bDownloadInProgress;

		// store the progress of a WebClient download
		private int _currentDownloadProgressPercentage;
		/// <summary>
		/// The amount already passed to TaskProgress for the current task, so each report sends
		/// only the difference.
		/// </summary>
		private int _nLastDownloadProgressPercentageReported;
		/// <summary>
		/// Set by the certificate callback, the completed handler and both download methods. Read
		/// by the polling loop and the per-item error check.
		/// </summary>
		private bool _bDownloadError;

		#endregion

	}
	#endregion
}
