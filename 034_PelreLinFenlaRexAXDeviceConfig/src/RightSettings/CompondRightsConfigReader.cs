/*
 * Imports a rights-settings archive. The zip is unpacked into a fresh random folder under the
 * system temp path. The users, access-rights and symbol-authorization entries are then handed to
 * their own page readers, in that order. Extraction is limited by total size, entry count and
 * entry paths, and the folder is deleted afterwards whether the import succeeds or fails. One bool
 * is threaded through the three reader steps, and I/O, access, archive-format and reflection
 * failures are rethrown as ImportException with resource texts.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceUserManagement;
using PELTELOR.ElreVia.SymbolConfigEditor;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.AXDeviceConfig.DeviceDescriptionUpdate;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
  internal class CompondRightsConfigReader : ConfigReader
  {
    private readonly UsersConfigReader _usersConfigReader;

    /// <summary>
    /// Null when the page has no rights-management control; the rights step then does nothing.
    /// </summary>
    private readonly RightsConfigReader _rightsConfigReader;

    private readonly SymbolSetAuthorizationConfigReader _symbolSetConfigReader;

    public CompondRightsConfigReader(RightSettingsConfigPage control)
      : base(control)
    {
      _usersConfigReader = UsersConfigReaderFactory.Create(control.UserManagementCtrl.Control);
      _symbolSetConfigReader = new SymbolSetAuthorizationConfigReader(control.SymbolAuthManagementCtrl.Control);

      if (control?.RightManagementCtrl?.Control != null)
      {
        _rightsConfigReader = new RightsConfigReader(control.RightManagementCtrl.Control);
      }
    }

    public override bool Read(string fileName)
    {
      // A null name and an empty name are both reported as ArgumentNullException.
      if (String.IsNullOrEmpty(fileName))
      {
        throw new ArgumentNullException(nameof(fileName));
      }

      // A missing file is logged and turned into ImportException before any temp folder exists, so
      // there is nothing to clean up on this path.
      if (!File.Exists(fileName))
      {
        APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), "File doesn't exist: " + fileName);
        throw new ImportException(null, null, Resource.RIGHT_SETTINGS_FILE_NOT_EXIST);
      }

      bool result = true;
      // GetRandomFileName yields a new name per call, so repeated imports each extract into their
      // own folder.
      string tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

      try
      {
        if (!Directory.Exists(tempPath))
        {
          Directory.CreateDirectory(tempPath);
        }

        ExtractToDirectory(fileName, tempPath);

        // Order matters. The users step throws if its entry is absent. Each step computes result
        // && Read, so a false from an earlier reader skips the later reads: if the users reader
        // returns false, neither the rights nor the symbol reader is called.
        result        = ReadUserMgmtFile(result, tempPath);
        result        = ReadRightsMgmtFile(result, tempPath);
        result        = ReadSymbolAuthMgmtFile(result, tempPath);
        return result; // Read returns here
      }
      catch (IOException ex)
      {
        throw new ImportException(Resource.RIGHT_SETTINGS_IO_EXCEPTION,
                                  Resource.RIGHT_SETTINGS_IO_EXCEPTION_ACTION,
                                  Resource.RIGHT_SETTINGS_IMPORT_FAILED,
                                  ex);
      }
      catch (UnauthorizedAccessException ex)
      {
        throw new ImportException(Resource.RIGHT_SETTINGS_UNAUTHORIZEDACCESS_EXCEPTION,
                                  Resource.RIGHT_SETTINGS_UNAUTHORIZEDACCESS_EXCEPTION_ACTION,
                                  Resource.RIGHT_SETTINGS_IMPORT_FAILED,
                                  ex);
      }
      catch (InvalidDataException ex)
      {
        // Raised by the size, entry-count and path checks in ExtractToDirectory, and by ZipArchive
        // when the archive is corrupt.
        throw new ImportException(Resource.RIGHT_SETTINGS_IMPORT_FAILED_REASON,
                                  Resource.RIGHT_SETTINGS_IMPORT_FAILED_ACTION,
                                  Resource.RIGHT_SETTINGS_IMPORT_FAILED,
                                  ex);
      }
      catch (TargetInvocationException tie)
      {
        // Methods invoked by reflection wrap their exceptions. The inner exception and its message
        // are surfaced when present; otherwise the generic import-failed text and the wrapper
        // itself are used.
        APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), tie.Message);
        string errorMessage = tie.InnerException != null ? tie.InnerException.Message : Resource.RIGHT_SETTINGS_IMPORT_FAILED;
        Exception exceptionToUse = tie.InnerException ?? tie;

        throw new ImportException(Resource.RIGHT_SETTINGS_IMPORT_FAILED_REASON,
                                  Resource.RIGHT_SETTINGS_IMPORT_FAILED_ACTION,
                                  errorMessage,
                                  exceptionToUse);
      }
      finally
      {
        // Clean up all "garbage" file, reading continues w/o the temporary file(s)
        if (!string.IsNullOrEmpty(tempPath) && Directory.Exists(tempPath))
        {
          // The recursive delete removes everything extracted, including partial output from an
          // extraction that threw part-way.
          Directory.Delete(tempPath, true);
        }
      }
    }

    /// <summary>
    /// Entries are checked and extracted one at a time, so entries before a failing one are already
    /// on disk; the caller's finally block removes them.
    /// </summary>
    private void ExtractToDirectory(string fileName, string extractPath)
    {
      long totalSize = 0;
      int numOfEntries = 0;
      // The limits are 100 * 1000 = 100,000 decompressed bytes summed over all entries, and at
      // most 3 entries.
      const int ARCHIVE_SIZE_LIMIT_IN_BYTES = 100 * 1000;
      const int ARCHIVE_NUMBER_OF_ENTRIES_LIMIT = 3;

      using (FileStream source = new FileStream(fileName, FileMode.Open))
      {
        using (ZipArchive zip = new ZipArchive(source, ZipArchiveMode.Read))
        {
          foreach (ZipArchiveEntry entry in zip.Entries)
          {
            numOfEntries++;

            // Decompression bomb fix: get full size of compressed data
            // Works only for single threaded usage, but it is enough for import
            using (var stream = entry.Open())
            {
              // Each entry is fully decompressed and counted before it is extracted, so the limit
              // applies to the real output size.
              byte[] buffer = new byte[1024];
              long currentSize = 0;
              int readBytes = 0;
              do
              {
                readBytes = stream.Read (buffer, 0, 1024);
                currentSize += readBytes;
                totalSize += readBytes;
              } while (readBytes > 0);
            }

            // The running total spans all entries. For example, entries of 60,000 and 50,000 bytes
            // pass the check after the first (60,000) and fail after the second (110,000 >
            // 100,000).
            if (totalSize > ARCHIVE_SIZE_LIMIT_IN_BYTES)
            {
              throw new InvalidDataException("The uncompressed data size is too much for the application resource capacity.");
            }

            // This is checked once the fourth entry has been counted and read, so a four-entry
            // archive fails before that entry is written.
            if (numOfEntries > ARCHIVE_NUMBER_OF_ENTRIES_LIMIT)
            {
              throw new InvalidDataException("Too much entries in this archive, can lead to inodes exhaustion of the system.");
            }

            // GetFullPath resolves ".." segments and rooted names first. The trailing separator
            // stops a sibling folder from passing on a shared prefix: a folder ending "abcd" does
            // not match the prefix "abc\".
            string destinationPath = Path.GetFullPath(Path.Combine(extractPath, entry.FullName));
            if (!destinationPath.StartsWith(Path.GetFullPath(extractPath) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
              throw new InvalidDataException("The archive entry points outside of the extraction folder.");
            }

            // ExtractToFile without overwrite throws IOException if the target already exists, for
            // example with duplicate entry names; Read maps this to the I/O import error.
            entry.ExtractToFile(destinationPath);
          }
        }
      }
    }

    /// <summary>
    /// The users entry is mandatory. If it is absent, the absence is logged and ImportException is
    /// raised, unlike the other two steps.
    /// </summary>
    private bool ReadUserMgmtFile(bool result, string extractPath)
    {
      string userAndGroupManagement = Path.Combine(extractPath, _usersConfigReader.FileName);

      if (File.Exists(userAndGroupManagement))
      {
        result = result && _usersConfigReader.Read(userAndGroupManagement);
      }
      else
      {
        APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), "Users & Groups management file doesn't exist in the zip file.");
        throw new ImportException(rootCause: Resource.RIGHT_SETTINGS_IMPORT_FAILED_REASON,
                                  actions: Resource.RIGHT_SETTINGS_IMPORT_FAILED_ACTION,
                                  message: Resource.RIGHT_SETTINGS_IMPORT_FAILED);
      }

      return result;
    }

    /// <summary>
    /// This entry is optional; when it is missing, result is returned unchanged.
    /// </summary>
    private bool ReadSymbolAuthMgmtFile(bool result, string extractPath)
    {
      string symbolAuthManagement = Path.Combine(extractPath, _symbolSetConfigReader.FileName);

      if (File.Exists(symbolAuthManagement))
      {
        result = result && _symbolSetConfigReader.Read(symbolAuthManagement);
      }

      return result;
    }

    private bool ReadRightsMgmtFile(bool result, string extractPath)
    {
      // When there is no rights control, any rights entry in the archive is ignored.
      if (_rightsConfigReader != null)
      {
        string rightsManagement = Path.Combine(extractPath, _rightsConfigReader.FileName);

        if (File.Exists(rightsManagement))
        {
          result = result && _rightsConfigReader.Read(rightsManagement);
        }
      }

      return result;
    }
  }
}
