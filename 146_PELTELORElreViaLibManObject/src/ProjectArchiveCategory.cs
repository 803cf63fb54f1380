/*
 * Puts the files of loaded libraries into a project archive and installs them into a library
 * repository on extraction. Item ids join a library's display name and its file name with three
 * spaces, and two helpers split them again. Saving streams the repository file. Extracting copies
 * the archived bytes to a temporary file while computing a CRC-32 and installs only when that
 * differs from the installed file. It opens a compound operation on the repository that
 * FinishArchiveItems closes, so finishing must follow the extractions and receive the same
 * repository path.
 */
namespace PELTELOR.ElreVia.LibManObject
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.ProjectArchive;
  using System.IO;
  using PELTELOR.ElreVia.Compression.Checksums;
  using PELTELOR.ElreVia.Utilities;
  using PELTELOR.ElreVia.Core.Components;

  [TypeGuid("{E179EBB1-79B1-40b1-8583-9F7105500317}")]
  public class ProjectArchiveCategory : IProjectArchiveCategory4
  {
    string _thisInstance = Guid.NewGuid().ToString();
    public string Name
    {
      get
      {
        return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProjectArchiveCategoryName");
      }
    }
    public string Description
    {
      get
      {
        return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProjectArchiveCategoryDescription");
      }
    }

    public bool SelectByDefault { get { return true; } }

    /// <summary>
    /// Only the primary project is served; any other handle gets no items. Each library project
    /// known to the managed library manager yields one id such as "&lt;display name&gt;
    /// lib.library".
    /// </summary>
    public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
    {
      if (APEnvironment.Engine.Projects.PrimaryProject == null || APEnvironment.Engine.Projects.PrimaryProject.Handle != nProjectHandle)
      {
        return Array.Empty<string>();
      }
      LList<string> linkedLibsIds = new LList<string>();
      foreach (IProject project in APEnvironment.Engine.Projects.Projects)
      {
        if (project.HasAttribute(ProjectAttributes.Library) || project.HasAttribute(ProjectAttributes.CompiledLibrary))
        {
          IManagedLibraryRepository repository;
          IManagedLibrary lib = APEnvironment.ManagedLibraryMgr.FindLibrary(project.Id, out repository);
          if (lib != null)
          {
            string libItemId = string.Format("{0}   {1}", lib.DisplayName, Path.GetFileName(project.Path));
            linkedLibsIds.Add(libItemId);
          }
        }
      }
      return linkedLibsIds;
    }

    public string GetArchiveItemDisplayName(string stArchiveItemId)
    {
      return GetLibNameFromItemId(stArchiveItemId);
    }

    public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
    {
      FinishArchiveItems(stProjectFilePath, null, null, stArchiveItemIds);
    }

    /// <summary>
    /// Resolves the repository the same way extraction does, by name or root folder and otherwise
    /// the first one, and ends a compound operation left open on it; with none open nothing
    /// happens.
    /// </summary>
    public void FinishArchiveItems(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string[] stArchiveItemIds)
    {
      IManagedLibraryRepository repository = FindLibraryRepository(stLibraryRepositoryPath);
      if (repository == null)
      {
        repository = APEnvironment.ManagedLibraryMgr.GetRepository(0);
      }
      if (APEnvironment.ManagedLibraryMgr.IsInCompoundOperation(repository))
      {
        APEnvironment.ManagedLibraryMgr.EndCompoundOperation(repository);
      }
    }

    /// <summary>
    /// Splits at the first run of three spaces; an id without one is taken whole as the name.
    /// </summary>
    private static string GetLibNameFromItemId(string stArchiveItemId)
    {
      int nSeparator = stArchiveItemId.IndexOf("   ");

      if (nSeparator >= 0)
      {
        return stArchiveItemId.Substring(0, nSeparator);
      }

      return stArchiveItemId;
    }

    /// <summary>
    /// Returns the part after the first three-space separator, or an empty string when there is
    /// none.
    /// </summary>
    private static string GetLibFilenameFromItemId(string stArchiveItemId)
    {
      int nSeparator = stArchiveItemId.IndexOf("   ");

      if (nSeparator >= 0)
      {
        return stArchiveItemId.Substring(nSeparator + 3);
      }

      return string.Empty;
    }

    /// <summary>
    /// Copies the installed file of the library named in the id into the archive stream chunk by
    /// chunk; the input is closed even when copying throws.
    /// </summary>
    public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
    {
      IManagedLibraryRepository repository;
      IManagedLibrary lib = APEnvironment.ManagedLibraryMgr.FindLibrary(GetLibNameFromItemId(stArchiveItemId), out repository);
      string stLibPath = APEnvironment.ManagedLibraryMgr.GetFilePath(lib);

      AuthFileStream input = null;
      try
      {
        input = AuthFile.OpenRead(stLibPath);
        int nRead;
        while ((nRead = input.Read(s_buffer, 0, s_buffer.Length)) > 0)
        {
          stream.Write(s_buffer, 0, nRead);
        }
      }
      finally
      {
        if (input != null)
        {
          input.Close();
        }
      }
    }

    /// <summary>
    /// One 64 KiB buffer shared by every instance and by the static checksum helper, used for
    /// saving, extracting and checksumming.
    /// </summary>
    static readonly byte[] s_buffer = new byte[64 * 1024];

    /// <summary>
    /// Computes the CRC-32 of a whole file by reading it through the shared buffer.
    /// </summary>
    private static long GetFileChecksum(string stPath)
    {
      Crc32 crc32 = new Crc32();
      using (Stream input = AuthFile.OpenRead(stPath))
      {
        int nRead;
        while ((nRead = input.Read(s_buffer, 0, s_buffer.Length)) > 0)
        {
          crc32.Update(s_buffer, 0, nRead);
        }
      }
      return crc32.Value;
    }

    public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
    {
      return ExtractArchiveItem(stProjectFilePath, null, null, stArchiveItemId, stream, notifyHandler);
    }

    public bool ExtractArchiveItem(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
    {
      string stLibName = GetLibNameFromItemId(stArchiveItemId);
      string stLibFilename = GetLibFilenameFromItemId(stArchiveItemId);

      string stToBeInstalled = null;
      AuthFileStream localStream = null;
      try
      {
        // Only the file name part of the id is used, so the copy lands directly in the temp folder
        // under the archived file name.
        stToBeInstalled = Path.Combine(Path.GetTempPath(), Path.GetFileName(stLibFilename));

        localStream = AuthFile.Create(stToBeInstalled);
        Crc32 crc32 = new Crc32();

        int nRead;
        while ((nRead = stream.Read(s_buffer, 0, s_buffer.Length)) > 0)
        {
          localStream.Write(s_buffer, 0, nRead);
          crc32.Update(s_buffer, 0, nRead);
        }

        // Closing here and clearing the variable keeps the finally block from closing the copy a
        // second time.
        localStream.Close();
        localStream = null;

        IManagedLibraryRepository libraryRepository = FindLibraryRepository(stLibraryRepositoryPath);
        if (libraryRepository == null)
        {
          // Install the library in the first library repository
          libraryRepository = APEnvironment.ManagedLibraryMgr.GetRepository(0);
        }

        IManagedLibrary lib = APEnvironment.ManagedLibraryMgr.GetLibrary(libraryRepository, stLibName);
        string stLibPath = (lib == null) ? null : APEnvironment.ManagedLibraryMgr.GetFilePath(lib);

        // -1 marks a missing installed file so that it counts as different; with equal checksums
        // nothing is installed and the method returns true.
        long lCurrentCrc = (stLibPath != null && AuthFile.Exists(stLibPath)) ? GetFileChecksum(stLibPath) : -1;
        if (crc32.Value != lCurrentCrc)
        {
          // The compound operation is begun once per repository and stays open for
          // FinishArchiveItems to end.
          if (!APEnvironment.ManagedLibraryMgr.IsInCompoundOperation(libraryRepository))
          {
            APEnvironment.ManagedLibraryMgr.BeginCompoundOperation(libraryRepository);
          }
          var promptOverwriteHandler = new PromptOverwriteHandler(notifyHandler, stLibName);
          var overwriteCallback = new QueryOverwriteDelegate(promptOverwriteHandler.QueryOverwriteCallback);

          APEnvironment.ManagedLibraryMgr.InstallLibrary(libraryRepository, stToBeInstalled, overwriteCallback);
          // False when the user chose Abort at an overwrite prompt, which signals the abort to the
          // caller.
          return promptOverwriteHandler.Continue;
        }
      }
      finally
      {
        if (localStream != null)
        {
          localStream.Close();
        }
        if (stToBeInstalled != null)
        {
          // Some three second to try to delete the temporary file
          for (int i = 0; i < 10; i++)
          {
            try
            {
              if (AuthFile.Exists(stToBeInstalled))
              {
                AuthFile.Delete(stToBeInstalled);
              }
            }
            catch (IOException)
            {
            }
            if (!AuthFile.Exists(stToBeInstalled))
            {
              break;
            }
            System.Threading.Thread.Sleep(250);
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Name is checked before root folder on each repository, both ignoring case; null input or no
    /// match yields null, and callers then fall back to repository 0.
    /// </summary>
    private static IManagedLibraryRepository FindLibraryRepository(string stRootPathOrName)
    {
      foreach (IManagedLibraryRepository repo in APEnvironment.ManagedLibraryMgr.GetAllRepositories())
      {
        if (stRootPathOrName != null && string.Compare(repo.Name, stRootPathOrName, StringComparison.OrdinalIgnoreCase) == 0)
        {
          return repo;
        }
        if (stRootPathOrName != null && string.Compare(repo.RootFolder, stRootPathOrName, StringComparison.OrdinalIgnoreCase) == 0)
        {
          return repo;
        }
      }

      return null;
    }

    public bool IsArchiveItemSelectedByDefault(string archiveItemId, bool saveArchive)
    {
      return true; // Always select libraries
    }

    public bool HandleArchiveItemSelectionChanging(string archiveItemId, bool selecting, bool saveArchive)
    {
      return true;
    }

    public void HandleArchiveItemSelectionChanged(string archiveItemId, bool selected, bool saveArchive)
    {
    }

    /// <summary>
    /// An OEM hook registered under LibManObject and
    /// ProjectArchiveCategory_GetRequiredUserAttention may answer first; if it reports the call as
    /// handled, its message, possibly null, is returned.
    /// </summary>
    public string GetRequiredUserAttention(string archiveItemId, bool selected, bool saveArchive)
    {
      string stLibName = GetLibNameFromItemId(archiveItemId);
      string stLibFilename = GetLibFilenameFromItemId(archiveItemId);

      // Attention in case of selected libraries in save archive
      ProjectArchiveItemRequiredUserAttentionCallback hook = null;
      if (APEnvironment.Engine.OEMCustomization.HasValue("LibManObject", "ProjectArchiveCategory_GetRequiredUserAttention"))
      {
        hook = APEnvironment.Engine.OEMCustomization.GetValue("LibManObject", "ProjectArchiveCategory_GetRequiredUserAttention") as ProjectArchiveItemRequiredUserAttentionCallback;
      }
      if (hook != null)
      {
        bool callbackHandled;
        string hookCustomMessage = hook(stLibName, stLibFilename, selected, saveArchive, out callbackHandled);
        if (callbackHandled)
        {
          return hookCustomMessage;
        }
      }

      if (saveArchive && selected)
      {
        // Saving a selected library whose file extension does not contain "compiled-library"
        // returns a warning naming it. For example "lib.library" warns, "lib.compiled-library"
        // does not, and an id without a file name also warns.
        if (stLibFilename == null || !Path.GetExtension(stLibFilename).ToLowerInvariant().Contains("compiled-library"))
        {
          return String.Format(Strings.SourceLibraryInProjectArchiveAttention, stLibName);
        }
      }

      return null;
    }
  }
}
