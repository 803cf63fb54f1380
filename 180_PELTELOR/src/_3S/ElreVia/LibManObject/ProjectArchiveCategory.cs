using System;
using System.IO;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Compression.Checksums;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Provides the project archive category that archives all libraries used in a project.
	/// </summary>
	[TypeGuid("{E179EBB1-79B1-40b1-8583-9F7105500317}")]
	public class ProjectArchiveCategory : IProjectArchiveCategory3
	{
		/// <summary>
		/// The name of the category
		/// </summary>
		public string Name
		{
			get
			{
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProjectArchiveCategoryName");
			}
		}

		/// <summary>
		/// The description of the category
		/// </summary>
		public string Description
		{
			get
			{
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProjectArchiveCategoryDescription");
			}
		}

		/// <summary>
		/// Specifies whether all archive items of this category should be selected by default in the dialog to save project archives.
		/// </summary>
		public bool SelectByDefault
		{
			get { return true; }
		}

		/// <summary>
		/// Returns identifiers of items to be archived.
		/// </summary>
		public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
		{
			// Items are listed only for the primary project. Any other handle gets an empty list.
			if ( (APEnvironment.Engine.Projects.PrimaryProject == null) || (APEnvironment.Engine.Projects.PrimaryProject.Handle != nProjectHandle) )
				return new string[0];

			LList<string> itemIds = new LList<string>();
			// Every open library or compiled-library project becomes an item. Libraries that no
			// repository can find are skipped.
			foreach ( IProject project in APEnvironment.Engine.Projects.Projects )
			{
				if ( project.HasAttribute(ProjectAttributes.Library) || project.HasAttribute(ProjectAttributes.CompiledLibrary) )
				{
					IManagedLibraryRepository foundRepo;
					var foundLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(project.Id, out foundRepo);
					if ( foundLibrary != null )
					{
						// The item id is the display name and the file name joined by three
						// spaces. The parsers below split at the first run of three spaces, so the
						// display name must not contain one.
						string stItemId = string.Format("{0}   {1}", foundLibrary.DisplayName, Path.GetFileName(project.Path));
						itemIds.Add(stItemId);
					}
				}
			}
			return itemIds;
		}

		/// <summary>
		/// Translates a project archive item id to a display name for the user interface.
		/// </summary>
		public string GetArchiveItemDisplayName(string stArchiveItemId)
		{
			return GetLibNameFromItemId(stArchiveItemId);
		}

		/// <summary>
		/// Finishes the operation started in <see cref="IProjectArchiveCategory.ExtractArchiveItem"/>. 
		/// </summary>
		public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
		{
			FinishArchiveItems(stProjectFilePath, null, null, stArchiveItemIds);
		}

		/// <summary>
		/// Finishes the operation started in <see cref="IProjectArchiveCategory.ExtractArchiveItem"/>. 
		/// </summary>
		/// <param name="stProjectFilePath">
		/// The path to the project in which the archive items will be extracted. The path may be null when called on multiproject archive extraction.
		/// </param>
		/// <param name="stDeviceRepositoryPath">
		/// The device repository to unpack the items into. The path may be null when called on single project extraction.
		/// </param>
		/// <param name="stLibraryRepositoryPath">
		/// The library repository to unpack the items into. The path may be null when called on single project extraction.
		/// </param>
		/// <param name="stArchiveItemIds">
		/// Identifiers of items that where previously extracted via <see cref="IProjectArchiveCategory.ExtractArchiveItem"/>.
		/// </param>
		public void FinishArchiveItems(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string[] stArchiveItemIds) 
		{
			// Get repository
			IManagedLibraryRepository libRepo = FindLibraryRepository(stLibraryRepositoryPath);
			// Uses the same fallback to repository 0 as extraction, so this ends the compound
			// operation that extraction began on that same repository.
			if ( libRepo == null )
				libRepo = APEnvironment.ManagedLibraryMgr.GetRepository(0);

			// End compound operation
			if ( APEnvironment.ManagedLibraryMgr.IsInCompoundOperation(libRepo) )
				APEnvironment.ManagedLibraryMgr.EndCompoundOperation(libRepo);
		}

		/// <summary>
		/// Extracts the library name from a project archive item Id.
		/// </summary>
		/// <param name="stArchiveItemId">The project archive item Id</param>
		/// <returns>The library name</returns>
		private static string GetLibNameFromItemId(string stArchiveItemId)
		{
			int nIndex = stArchiveItemId.IndexOf("   ");
			if ( nIndex >= 0 )
				return stArchiveItemId.Substring(0, nIndex);
			return stArchiveItemId;
		}

		/// <summary>
		/// Extracts the library file name (.library or .compiled-library) from a project archive item id
		/// </summary>
		/// <param name="stArchiveItemId">The project archive item Id</param>
		/// <returns>The library file name</returns>
		private static string GetLibFilenameFromItemId(string stArchiveItemId)
		{
			int nIndex = stArchiveItemId.IndexOf("   ");
			// Skips the three separator characters. Without a separator the result is empty, so
			// the item is not treated as compiled.
			if ( nIndex >= 0 )
				return stArchiveItemId.Substring(nIndex + 3);
			return string.Empty;
		}

		/// <summary>
		/// Determines whether the library item id is a compiled library.
		/// </summary>
		/// <param name="archiveItemId">The archive item id.</param>
		/// <returns><c>true</c> if this is a compiled library project; <c>false</c> otherwise.</returns>
		private static bool IsCompiledLibFromItemId(string archiveItemId)
		{
			var filename = GetLibFilenameFromItemId(archiveItemId);
			// The extension is compared case-insensitively, so ".Compiled-Library" also counts.
			var compiled = (filename != null) && (Path.GetExtension(filename).ToLowerInvariant().Contains("compiled-library"));
		
			return compiled;
		}

		/// <summary>
		/// Saves an archive item to the specified stream.
		/// </summary>
		/// <param name="nProjectHandle">The handle of the project to which this category belongs.</param>
		/// <param name="stArchiveItemId">The identifier of the archive item to be saved as returned from GetArchiveItems.</param>
		/// <param name="stream">The stream to which to save the archive item.</param>
		public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
		{
			// Find library
			IManagedLibraryRepository repository;
			// The library is looked up by display name alone, and the repository it was found in
			// is not used further.
			var library = APEnvironment.ManagedLibraryMgr.FindLibrary(GetLibNameFromItemId(stArchiveItemId), out repository);

			// Open library file
			string libraryPath = APEnvironment.ManagedLibraryMgr.GetFilePath(library);

			FileStream file = null;
			try
			{
				file = File.OpenRead(libraryPath);

				int nBytesRead;
				// The 64 KiB buffer is static and shared with the other copy loops, so save,
				// checksum and extract calls must not run at the same time.
				while ( (nBytesRead = file.Read(s_buffer, 0, s_buffer.Length)) > 0 )
					stream.Write(s_buffer, 0, nBytesRead);

			}
			finally
			{
				if ( file != null )
					file.Close();
			}
		}

		/// <summary>
		/// Returns checksum for a file specified by stPath.
		/// </summary>
		/// <param name="stPath">The path to the file.</param>
		/// <returns>The CRC of the file.</returns>
		private static long GetFileChecksum(string stPath)
		{			
			// The checksum lets an archived file be compared with an installed one without holding
			// either file in memory.
			Crc32 crc = new Crc32();

			using (Stream hFile = File.OpenRead(stPath))
			{
				int nBytesRead;
				while ( (nBytesRead = hFile.Read(s_buffer, 0, s_buffer.Length)) > 0 )
					crc.Update(s_buffer, 0, nBytesRead);
			}

			return crc.Value;
		}

		/// <summary>
		/// Extracts an archive item from the specified stream.
		/// </summary>
		/// <param name="stProjectFilePath">The path to the project in which the archive item will be extracted.</param>
		/// <param name="stArchiveItemId">The identifier of the archive item to be extracted as defined in the header section of the .prj file.</param>
		/// <param name="stream">The stream from which to extract the archive item.</param>
		/// <param name="notifyHandler">A notify handler that can be used to notify the caller.</param>
		/// <returns>True if archive item was extracted, false if the overall operation should be aborted.</returns>
		public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
		{
			return ExtractArchiveItem(stProjectFilePath, null, null, stArchiveItemId, stream, notifyHandler);
		}

		/// <summary>
		/// Extracts an archive item from the specified stream.
		/// </summary>
		/// <param name="stProjectFilePath">
		/// The path to the project in which the archive item will be extracted. The path may be null when called on multiproject archive extraction.
		/// </param>
		/// <param name="stDeviceRepositoryPath">
		/// The device repository to unpack the items into. The path may be null when called on single project extraction.
		/// </param>
		/// <param name="stLibraryRepositoryPath">
		/// The library repository to unpack the items into. The path may be null when called on single project extraction.
		/// </param>
		/// <param name="stArchiveItemId">
		/// The identifier of the archive item to be extracted as defined in the header section of the .prj file.
		/// </param>
		/// <param name="stream">The stream from which to extract the archive item.</param>
		/// <param name="notifyHandler">A notify handler that can be used to notify the caller.</param>
		/// <returns>True if archive item was extracted, false if the overall operation should be aborted.</returns>
		public bool ExtractArchiveItem(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
		{
			// Retrieve library name
			string stLibName = GetLibNameFromItemId(stArchiveItemId);
			string stFileName = GetLibFilenameFromItemId(stArchiveItemId);
			string stTempFile = null;
			FileStream hOut = null;
			Crc32 crc;
			int nBytesRead;

			try
			{
				// Copy library file to temp directory
				stTempFile = Path.Combine(Path.GetTempPath(), Path.GetFileName(stFileName));
				hOut = File.Create(stTempFile);
				
				crc = new Crc32();

				// The checksum is computed while copying, so the archive stream is read only once.
				while ( (nBytesRead = stream.Read(s_buffer, 0, s_buffer.Length)) > 0 )
				{					
					hOut.Write(s_buffer, 0, nBytesRead);
					crc.Update(s_buffer, 0, nBytesRead);
				}
				
				// The file is closed before installing so the installer can open it. Setting it to
				// null keeps the finally block from closing it twice.
				hOut.Close();
				hOut = null;

				// Find repository
				IManagedLibraryRepository libRepo = FindLibraryRepository(stLibraryRepositoryPath);
				if ( libRepo == null )
					libRepo = APEnvironment.ManagedLibraryMgr.GetRepository(0);

				// Check if there is already a library file under this repository
				if ( APEnvironment.ManagedLibraryMgr.GetType().AssemblyQualifiedName == typeof(ManagedLibraryManager).AssemblyQualifiedName )
				{
					// synchronous version
					var managedLib = APEnvironment.ManagedLibraryMgr.GetLibrary(libRepo, stLibName);

					string stFilePath = managedLib != null ? APEnvironment.ManagedLibraryMgr.GetFilePath(managedLib) : null;
					// The value -1 never equals a CRC32 value, which lies between 0 and 2^32-1 as
					// a long, so a missing library or file always leads to installation.
					long crcLibExisting = ((stFilePath != null) && File.Exists(stFilePath)) ? GetFileChecksum(stFilePath) : -1L;

					// If the checksums are equal, the item is skipped: nothing is installed and
					// the user is not asked.
					if ( crc.Value != crcLibExisting )
					{
						// The compound operation is begun at most once per repository and is ended
						// in FinishArchiveItems.
						if ( !APEnvironment.ManagedLibraryMgr.IsInCompoundOperation(libRepo) )
							APEnvironment.ManagedLibraryMgr.BeginCompoundOperation(libRepo);

						// Library doesn't exist or file is not the same. Do it!
						var promptOverwrite = new PromptOverwriteHandler(notifyHandler, stLibName);
						ManagedLibraryManager.Singleton.InstallLibrary(libRepo, stTempFile, promptOverwrite.QueryOverwriteCallback);

						// This is false only when the user chose Cancel, which aborts the whole
						// archive extraction.
						return promptOverwrite.Continue;
					}
				}
				else
				{
					// asynchronous version
					try
					{
						var managedLib = APEnvironment.ManagedLibraryMgr.GetLibrary(libRepo, stLibName);

						string stFilePath = managedLib != null ? APEnvironment.ManagedLibraryMgr.GetFilePath(managedLib) : null;
						long crcLibExisting = ((stFilePath != null) && File.Exists(stFilePath)) ? GetFileChecksum(stFilePath) : -1L;

						if ( crc.Value != crcLibExisting )
						{
							if ( !APEnvironment.ManagedLibraryMgr.IsInCompoundOperation(libRepo) )
								APEnvironment.ManagedLibraryMgr.BeginCompoundOperation(libRepo);

							// Library doesn't exist or file is not the same. Do it!
							APEnvironment.ManagedLibraryMgr.InstallLibrary(libRepo, stTempFile, false);
						}
					}
					catch (IOException)
					{
						// Without a notify handler, the existing library is kept and extraction
						// goes on.
						PromptOverwriteResult eResult = PromptOverwriteResult.No;
						if ( notifyHandler != null )
							eResult = notifyHandler.PromptOverwrite(stLibName, null);							

						switch ( eResult )
						{
							case PromptOverwriteResult.Yes:
								if ( !APEnvironment.ManagedLibraryMgr.IsInCompoundOperation(libRepo) )
									APEnvironment.ManagedLibraryMgr.BeginCompoundOperation(libRepo);

								// Library doesn't exist or file is not the same. Do it!
								APEnvironment.ManagedLibraryMgr.InstallLibrary(libRepo, stTempFile, true);
								return true;

							// Both No and any unknown answer keep the existing library and
							// continue with the next item.
							case PromptOverwriteResult.No:
							default:
								return true;

							case PromptOverwriteResult.Cancel:
								return false;
						}
					}
				}
			}
			finally
			{
				if ( hOut != null )
					hOut.Close();

				if ( stTempFile != null )
				{
					// Deletion is tried up to 10 times, 250 ms apart, for at most about 2.5 s. If
					// the file is still locked after that, it stays in the temp folder.
					for (int i = 0; i < 10; i++)
					{
						try
						{
							if (File.Exists(stTempFile))
								File.Delete(stTempFile);
						}
						catch (IOException)
						{
						}

						if (!File.Exists(stTempFile))
							break;

						System.Threading.Thread.Sleep(250);
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Returns the managed library repository by the path or name or null if none exists.
		/// </summary>
		private static IManagedLibraryRepository FindLibraryRepository(string stRootPathOrName)
		{
			var repos = APEnvironment.ManagedLibraryMgr.GetAllRepositories();
			foreach ( var repo in repos )
			{
				// A repository matches by name or by root folder, ignoring case. A null argument
				// matches nothing, so callers fall back to repository 0.
				if ( (stRootPathOrName != null) && String.Compare(repo.Name, stRootPathOrName, StringComparison.OrdinalIgnoreCase) == 0 )
					return repo;

				if ( (stRootPathOrName != null) && String.Compare(repo.RootFolder, stRootPathOrName, StringComparison.OrdinalIgnoreCase) == 0 )
					return repo;
			}
			return null;
		}

		/// <summary>
		/// Stores an archive item to be selected by default.
		/// </summary>
		/// <param name="archiveItemId">The identifier of the archive item.</param>
		/// <param name="saveArchive">True if the archive is being saved, false if it is being restored.</param>
		/// <returns>True to select the archive item by default, false to leave it unselected by default.</returns>
		public bool IsArchiveItemSelectedByDefault(string archiveItemId, bool saveArchive)
		{
			// Do not select source libraries by default, only compiled libraries.
			if ( saveArchive )
			{
				// When saving, source libraries start unselected and compiled ones start selected.
				// When restoring, every item starts selected.
				bool bCompiledLib = IsCompiledLibFromItemId(archiveItemId);
				return bCompiledLib;
			}

			return true;
		}

		/// <summary>
		/// Allows the project archive category to cancel a change in its selection state. 
		/// </summary>
		/// <param name="archiveItemId">The identifier of the archive item.</param>
		/// <param name="selecting">True if the archive item is being selected or false if it is being deselected.</param>
		/// <param name="saveArchive">True if the archive is being saved, false if it is being restored.</param>
		/// <returns>True if the change is acceptable, false to cancel.</returns>
		public bool HandleArchiveItemSelectionChanging(string archiveItemId, bool selecting, bool saveArchive)
		{
			// Ask the user to confirm to archive a source library.
			if ( saveArchive && selecting )
			{
				var bCompiledLib = IsCompiledLibFromItemId(archiveItemId);
				var stLibName = GetLibNameFromItemId(archiveItemId);

				if ( !bCompiledLib ) 
				{
					// The default answer is No. The "do not ask again" choice is stored under this
					// instance's guid and the item id.
					var result = APEnvironment.MessageService.Prompt(String.Format(Strings.SourceLibraryInProjectArchive, stLibName), PromptChoice.YesNo, PromptResult.No, 
						Strings.SourceLibraryInProjectArchiveDoNotAsk, CodeDescriptionInstance, "SourceLibraryInProjectArchive", archiveItemId);

					return result == PromptResult.Yes;
				}
			}

			return true;
		}

		/// <summary>
		/// Called after the selection state of an archive item has been changed.
		/// </summary>
		/// <param name="archiveItemId">The identifier of the archive item.</param>
		/// <param name="selected">True if the archive item is selected or false if it is deselected.</param>
		/// <param name="saveArchive">True if the archive is being saved, false if it is being restored.</param>
		public void HandleArchiveItemSelectionChanged(string archiveItemId, bool selected, bool saveArchive)
		{
		}

		/// <summary>
		/// A new value is made for each instance, so a remembered "do not ask" answer lasts only
		/// for the life of this category object.
		/// </summary>
		private string CodeDescriptionInstance = Guid.NewGuid().ToString();

		private static readonly byte[] s_buffer = new byte[65536];
	}

	internal class PromptOverwriteHandler
	{
		public PromptOverwriteHandler(IExtractProjectArchiveNotifyHandler notifyHandler, string libName)
		{
			// Stays true unless the user cancels during an overwrite prompt.
			Continue = true;
			this._notifyHandler = notifyHandler;
			this._libName = libName;
		}

		public bool QueryOverwriteCallback()
		{
			// Without a handler, an existing library is never overwritten.
			var eResult = PromptOverwriteResult.No;
			if ( _notifyHandler != null )
				eResult = _notifyHandler.PromptOverwrite(_libName, null);							

			switch ( eResult )
			{
				case PromptOverwriteResult.Yes:	
					return true;

				case PromptOverwriteResult.No:
				default:
					return false;

				case PromptOverwriteResult.Cancel:
					// Cancel refuses the overwrite and also marks the whole extraction for abort
					// through Continue.
					Continue = false;
					return false;
			}
		}

		public bool Continue { get; private set; }

		/// The notify handler.
		private IExtractProjectArchiveNotifyHandler _notifyHandler;
		/// The lib name.
		private string _libName;
	}
}
