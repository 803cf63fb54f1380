using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using Ionic.Zip;
using System.Runtime.InteropServices;
using PelreLin.FenlaRex.CommonUtilities.Tar;
using PelreLin.FwPkg.Update.Contract;

namespace PelreLin.FwPkg.Update
{
	/// <summary>
	/// Zip-backed package: works on a temporary copy of the file so the original is not held open.
	/// </summary>
	class ZipPackage : Package, IZipPackage
	{
		#region const values

		private const string DEVICEINFO_FILE_NAME = "deviceinfo.ini";
		private const string SECTION_DEVICEINFO = "DeviceInfo";
		private const string KEY_VENDOR = "Vendor";
		private const string KEY_TYPE = "Type";
		private const string KEY_ID = "Id";
		private const string KEY_VERSION = "Version";
		private const string KEY_MINIFWVERSION = "MiniFWVersion";

		[DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
		static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
		
		#endregion

		#region private members
		
		private bool disposedValue;
		private string _pwd;
		private ZipFile _zipFile;
		private readonly string _packageTempPath;

		#endregion

		#region constructor
		public ZipPackage(IPackageService pkgService, IProtectorService protectorService, string packageFile)
			: base(pkgService, protectorService)
		{
			if (!string.IsNullOrEmpty(packageFile))
			{
				// Random name with ".tmp" under the temp folder; Dispose deletes the file only
				// when both conditions still hold.
				_packageTempPath = Path.Combine(Path.GetTempPath(), Path.ChangeExtension(Path.GetRandomFileName(), ".tmp"));
				try
				{
					File.Copy(packageFile, _packageTempPath, true);
				}
				catch
				{
					// If copying fails, the original file is opened directly, and Dispose then
					// leaves it in place.
					_packageTempPath = packageFile;
				}
				_zipFile = ZipFile.Read(_packageTempPath);
				// The password comes from the loader service, which receives the zip itself.
				_zipFile.Password = GetPasscode();
				
			}
		}
		#endregion

		#region public method
		/// <summary>
		/// Gets the zip entry.
		/// </summary>
		/// <param name="selectCriteria">The select criteria.</param>
		/// <returns>The first matching entry, or null.</returns>
		public ZipEntry GetZipEntry(string selectCriteria)
		{
			if (_zipFile == null)
			{
				return null;
			}
			// The entry at the criterion under the package root wins; otherwise the first entry
			// whose name contains the criterion is returned.
			string path = GlobalConstants.PACKAGE_ROOT_NAME + "/" + selectCriteria.TrimStart('/');
			return _zipFile.Where(entry => string.Equals(entry.FileName, path, StringComparison.Ordinal)).FirstOrDefault()
				?? _zipFile.Where(entry => entry.FileName.Contains(selectCriteria)).FirstOrDefault();
		}

		/// <summary>
		/// Gets a list of names for the entries in this ZIP archive. The list is read-only.
		/// </summary>
		/// <returns>Entry Filenames</returns>
		public ICollection<string> EntryFileNames()
		{
			if (_zipFile == null)
			{
				return new List<string>();
			}
			return _zipFile.EntryFileNames;
		}

		/// <summary>
		/// Get the decode code for zip file.
		/// </summary>
		/// <returns>The decode codes to unlock zip file.</returns>
		protected string GetPasscode()
		{
			// The code is fetched once and cached; a null result is not cached, so the next call
			// asks again.
			if (string.IsNullOrEmpty(_pwd))
			{
				IPackageLoaderService loader = _packageService as IPackageLoaderService;
				if (loader == null)
				{
					return null;
				}
				_pwd = loader.GetSecureCode(_zipFile);
			}
			return _pwd;
		}
		/// <summary>
		/// Extracts the files from package to given target folder.
		/// </summary>
		/// <param name="target">The target folder to extract.</param>
		/// <returns>Return true if succeed else false.</returns>
		public override bool Extract(string target)
		{
			if (disposedValue)
			{
				return false;
			}
			IPackageLoaderService loader = _packageService as IPackageLoaderService;
			if (loader == null)
			{
				return false;
			}
			return loader.Extract(_zipFile, target);
		}

		/// <summary>
		/// Extracts the package to tar format stream.
		/// </summary>
		/// <param name="outStream">The out stream.</param>
		/// <returns>Return true if succeed else false.</returns>
		public override bool ExtractToTarFormat(Stream outStream)
		{
			if (disposedValue)
			{
				return false;
			}
			// The password is set again before extracting entries, in case the constructor got
			// none.
			_zipFile.Password = GetPasscode();
			var tarArchive = TarArchive.CreateOutputTarArchive(outStream);
			// The caller keeps ownership of outStream; closing the archive does not close it.
			tarArchive.IsStreamOwner = false;
			var entry = TarEntry.CreateEntryFromFile(CreateDeviceInfoFile());
			// The entry is renamed so the tar holds "deviceinfo.ini" at its root, not the full
			// temp path.
			entry.Name = DEVICEINFO_FILE_NAME;
			tarArchive.WriteEntry(entry, false);
			
            foreach (ZipEntry zipEntry in _zipFile.Entries)
            {
				// manifest xml file should be ignored.
                if (!zipEntry.FileName.Contains(".manifest"))
                {
                    // Each entry is fully buffered in memory before being written to the tar.
                    MemoryStream entryStream = new MemoryStream();
                    zipEntry.Extract(entryStream);
                    var tarEntry = TarEntry.CreateTarEntry(zipEntry.FileName);
                    tarArchive.WriteEntry(tarEntry, entryStream);
                }
            }

			tarArchive.Close();
			return true;
		}

		/// <summary>
		/// Creates the device information file.
		/// </summary>
		/// <returns>The file path.</returns>
		protected string CreateDeviceInfoFile()
		{
			// A fixed name in the shared temp folder, so concurrent calls overwrite each other's
			// file.
			string filePath = Path.Combine(Path.GetTempPath(), DEVICEINFO_FILE_NAME);
			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}
			// The empty file is created first so the profile API writes into this path.
			File.Create(filePath).Close();
			WritePrivateProfileString(SECTION_DEVICEINFO, KEY_VENDOR, PackageId.Vendor, filePath);
			// Invariant culture keeps the numeric type free of locale-specific formatting.
			WritePrivateProfileString(SECTION_DEVICEINFO, KEY_TYPE, DeviceId.Type.ToString(CultureInfo.InvariantCulture), filePath);
			WritePrivateProfileString(SECTION_DEVICEINFO, KEY_ID, DeviceId.Id, filePath);
			WritePrivateProfileString(SECTION_DEVICEINFO, KEY_VERSION, DeviceId.Version, filePath);
			WritePrivateProfileString(SECTION_DEVICEINFO, KEY_MINIFWVERSION, DeviceId.RequiredFWVersion, filePath);
			return filePath;
		}
		
		/// <summary>
		/// Verify the signature for package.
		/// </summary>
		/// <returns>Return true if succeed else false.</returns>
		public override bool VerifySignature()
		{
			IPackageLoaderService loader = _packageService as IPackageLoaderService;
			if (loader == null)
			{
				return false;
			}
			return loader.VerifySignature(ManifestXml);
		}

		/// <summary>
		/// Verifies the file contents.
		/// </summary>
		/// <returns>The error contents.</returns>
		public override IList<string> VerifyFileContents()
		{
            List<string> messages = new List<string>();
            IPackageLoaderService loader = _packageService as IPackageLoaderService;
            if(loader == null)
            {
                return messages;
            }
            // Runs synchronously, so messages is complete when this returns; null errors are
            // skipped.
            loader.VerifyFileContentsSync(this, (IntegrityError err) =>
            {
                if(err != null)
                {
                    messages.Add(string.Format("{0} - {1}", err.Source, err.Error));
                }
            });

            return messages;
        }

		#endregion

		#region protected override method
		protected override void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					// The base is disposed before the zip and temporary file are released.
					base.Dispose(disposing);
					if (_zipFile != null)
					{
						_zipFile.Dispose();
					}

					// Deletes only files this class created in the temp folder with ".tmp", never
					// the user's package when the copy fell back.
					if (File.Exists(_packageTempPath) &&
						_packageTempPath.StartsWith(Path.GetTempPath(), StringComparison.InvariantCulture) &&
						_packageTempPath.EndsWith(".tmp", StringComparison.InvariantCulture))
					{
						// Delete failures are swallowed so disposal always finishes and marks the
						// object disposed.
						try
						{
							File.Delete(_packageTempPath);
						}
						catch
						{

						}
						finally
						{
							_zipFile = null;
						}
					}
					else
					{
						_zipFile = null;
					}
				}

				disposedValue = true;
			}
		}
		#endregion
	}
}
