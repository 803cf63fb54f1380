/*
 * Lets project archives carry device descriptions. When an archive is saved, it lists the
 * repository devices used by the open projects and zips each device's repository folder into the
 * archive stream. When an archive is extracted, it unzips each item into a temporary folder and
 * hands its device.xml to ImportDeviceNoSaveDeviceCache. Each archive item is identified by five
 * fields (name, id, version, type and ".zip") joined by runs of five spaces; GetArchiveItemIds
 * builds these ids and the GetDevice...FromItemId helpers split them again. SaveArchiveItem and
 * ExtractArchiveItem both find the device by matching those fields against repository descriptions
 * and derive its folder with GetDevicePath. Extraction records names in the static _htInserted
 * map, and FinishArchiveItems then calls SaveDeviceCache and clears that map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Threading;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Compression;
using ICSharpCode.SharpZipLib.Zip;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
    [TypeGuidAttribute("{0C63867F-2B92-4c54-9F06-A94C6A675069}")]
    public class ProjectArchiveCategory : IProjectArchiveCategory2, IProjectArchiveCategory
    {
        #region IProjectArchiveCategory Members

        /// <summary>
        /// The display name and description are localized strings looked up through the
        /// ResourceManager, keyed on the Strings type.
        /// </summary>
        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProjectArchiveCategoryName"); }
        }

        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProjectArchiveCategoryDescription"); }
        }

        public bool SelectByDefault
        {
            get { return true; }
        }

        /// <summary>
        /// Returns item ids only when the handle belongs to the primary project; any other handle
        /// gives an empty array. It then scans the objects of every open project, not only that
        /// one, so devices from all projects go into the primary project's list.
        /// </summary>
        public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
        {
            if (null == APEnvironment.Engine.Projects.PrimaryProject || APEnvironment.Engine.Projects.PrimaryProject.Handle != nProjectHandle)
                return new string[0];

            LList<string> list = new LList<string>();

            IDeviceCollection allDevices = APEnvironment.DeviceRepository.GetAllDevices();

            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                Guid[] objectIds = APEnvironment.ObjectMgr.GetAllObjects(project.Handle);
                foreach (Guid objectId in objectIds)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, objectId);
                    if (mos != null)
                    {
                        // The stub's type is checked first, so only device objects are loaded
                        // through GetObjectToRead; the loaded object's type is checked again
                        // before the cast.
                        if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                        {
                            IMetaObject device = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, objectId);
                            if (device != null)
                            {
                                if (typeof(IDeviceObject).IsAssignableFrom(device.Object.GetType()))
                                {
                                    IDeviceObject devObj = (IDeviceObject)(device.Object);
                                    // Only IDeviceObject6 objects whose Namespace is not
                                    // Guid.Empty go on, and module identifications are left out.
                                    if (devObj is IDeviceObject6 && ((IDeviceObject6)devObj).Namespace != Guid.Empty)
                                    {
                                        if (!(devObj.DeviceIdentification is IModuleIdentification))
                                        {
                                            IDeviceIdentification devId = devObj.DeviceIdentification;
                                            // For IDeviceObject5, the id and version that are
                                            // looked up come from DeviceIdentificationNoSimulation
                                            // instead of DeviceIdentification.
                                            if (devObj is IDeviceObject5)
                                            {
                                                devId = ((IDeviceObject5)devObj).DeviceIdentificationNoSimulation;
                                            }
                                            foreach (IDeviceDescription deviceDesc in allDevices)
                                            {
                                                // Here the raw name, id and version are compared;
                                                // the type is taken from the device's identification
                                                // and is not compared.
                                                if (deviceDesc.DeviceInfo.Name == devObj.DeviceInfo.Name &&
                                                    deviceDesc.DeviceIdentification.Id == devId.Id &&
                                                    deviceDesc.DeviceIdentification.Version == devId.Version)
                                                {
                                                    // Example: name "My Dev", id "12", version "1.0",
                                                    // type 7 gives "My Dev     12     1.0     7
                                                    // .zip". RemoveSpaces strips every five-space run
                                                    // from a field, so no field can contain the
                                                    // separator.
                                                    string id = string.Format("{0}     {1}     {2}     {3}     {4}", RemoveSpaces(devObj.DeviceInfo.Name), RemoveSpaces(devId.Id),
                                                        RemoveSpaces(devId.Version), devId.Type.ToString(), ".zip");
                                                    // A device used by several objects or projects
                                                    // appears only once.
                                                    if (!list.Contains(id))
                                                    {
                                                        list.Add(id);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// The display name is the first field, the device name with five-space runs removed.
        /// </summary>
        public string GetArchiveItemDisplayName(string stArchiveItemId)
        {
            return GetDeviceNameFromItemId(stArchiveItemId);
        }

        /// <summary>
        /// Passes null repository paths; the four-argument overload does not use its path
        /// arguments.
        /// </summary>
        public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
        {
            FinishArchiveItems(stProjectFilePath, null, null, stArchiveItemIds);
        }
        #endregion

        /// <summary>
        /// Call this after all items are extracted. ExtractArchiveItem imports through
        /// ImportDeviceNoSaveDeviceCache, so the cache is saved once here. _htInserted is cleared
        /// so that the next extraction starts with no remembered devices.
        /// </summary>
        public void FinishArchiveItems(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string[] stArchiveItemIds)
        {
            APEnvironment.DeviceRepository.SaveDeviceCache();
            _htInserted.Clear();
        }

        /// <summary>
        /// A shared 64 KiB copy buffer, static so that every instance reuses one array for stream
        /// copies, entry unpacking and checksums.
        /// </summary>
        private static readonly byte[] s_buffer = new byte[64 * 1024];
        /// <summary>
        /// Maps a device name (the first item field) to the {id, version} first extracted under
        /// that name. Only the first pair per name is kept, and FinishArchiveItems empties the map.
        /// </summary>
        private static LDictionary<string, string[]> _htInserted = new LDictionary<string, string[]>();

        /// <summary>
        /// The name is everything before the first five-space separator; an id with no separator is
        /// returned whole.
        /// </summary>
        private static string GetDeviceNameFromItemId(string stArchiveItemId)
        {
            int nPos1 = stArchiveItemId.IndexOf("     ");
            if (nPos1 >= 0)
            {
                string res = stArchiveItemId.Substring(0, nPos1);
                return res;
            }
            else
            {
                return stArchiveItemId;
            }
        }

        /// <summary>
        /// Returns the text between the first and second separators. If nPos2 overlaps the first
        /// separator (nPos2 &lt; nPos1 + 5), as happens when this field is empty, the whole id is
        /// returned. Example: "Dev     12     1.0     7     .zip" gives nPos1 = 3 and nPos2 = 10,
        /// so Substring(8, 2) = "12".
        /// </summary>
        private static string GetDeviceIDFromItemId(string stArchiveItemId)
        {
            int nPos1 = stArchiveItemId.IndexOf("     ");
            int nPos2 = stArchiveItemId.IndexOf("     ", nPos1 + 1);
            if (nPos1 >= 0 && nPos2 >= nPos1 + 5)
            {
                string res = stArchiveItemId.Substring(nPos1 + 5, nPos2 - nPos1 - 5);
                return res;
            }
            else
            {
                return stArchiveItemId;
            }
        }

        /// <summary>
        /// Same scheme one field further on, with the whole id returned on failure. For the example
        /// above, nPos2 = 10 and nPos3 = 18, so the result is "1.0".
        /// </summary>
        private static string GetDeviceVersionFromItemId(string stArchiveItemId)
        {
            int nPos1 = stArchiveItemId.IndexOf("     ");
            int nPos2 = stArchiveItemId.IndexOf("     ", nPos1 + 1);
            int nPos3 = stArchiveItemId.IndexOf("     ", nPos2 + 1);
            if (nPos2 >= 0 && nPos3 >= nPos2 + 5)
            {
                string res = stArchiveItemId.Substring(nPos2 + 5, nPos3 - nPos2 - 5);
                return res;
            }
            else
            {
                return stArchiveItemId;
            }
        }

        /// <summary>
        /// Fourth field, the type; in the example nPos3 = 18 and nPos4 = 24, giving "7". On failure
        /// it returns null, which makes int.TryParse fail, so callers use -1 to match any type.
        /// </summary>
        private static string GetDeviceTypeFromItemId(string stArchiveItemId)
        {
            int nPos1 = stArchiveItemId.IndexOf("     ");
            int nPos2 = stArchiveItemId.IndexOf("     ", nPos1 + 1);
            int nPos3 = stArchiveItemId.IndexOf("     ", nPos2 + 1);
            int nPos4 = stArchiveItemId.IndexOf("     ", nPos3 + 1);
            if (nPos3 >= 0 && nPos4 >= nPos3 + 5)
            {
                string res = stArchiveItemId.Substring(nPos3 + 5, nPos4 - nPos3 - 5);
                return res;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Turns an id or version into a folder-name segment. ASCII letters, digits, underscore,
        /// hyphen, dot and space are kept; every other char becomes its UTF-8 bytes written as %XX.
        /// Example: "a/b" becomes "a%2Fb" and "ä" becomes "%C3%A4".
        /// </summary>
        private static string EscapeString(string stName)
        {
            char[] chars = new char[1];
            LStringBuilder result = new LStringBuilder(stName.Length * 2);
            foreach (char ch in stName)
            {
                if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') || (ch >= '0' && ch <= '9') || ("_-. ".IndexOf(ch) >= 0))
                {
                    result.Append(ch);
                }
                else
                {
                    // Each char is encoded on its own through a one-element array that is reused
                    // across iterations.
                    chars[0] = ch;
                    byte[] buffer = System.Text.Encoding.UTF8.GetBytes(chars);
                    for (int i = 0; i < buffer.Length; i++)
                    {
                        result.AppendFormat("%{0:X2}", buffer[i]);
                    }
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Finds the description whose name, id, version and type match the item id fields, zips
        /// the files of that device's folder into a temp file, and copies the zip into the stream.
        /// If no description matches, path stays empty and nothing is written.
        /// </summary>
        public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
        {
            IDeviceCollection allDevices = APEnvironment.DeviceRepository.GetAllDevices();

            string stName = GetDeviceNameFromItemId(stArchiveItemId);
            int type;
            // A type of -1 is a wildcard: descriptions of any type are accepted.
            if (!int.TryParse(GetDeviceTypeFromItemId(stArchiveItemId), out type))
            {
                type = -1;
            }
            string id = GetDeviceIDFromItemId(stArchiveItemId);
            string version = GetDeviceVersionFromItemId(stArchiveItemId);

            string path = string.Empty;
            foreach (IDeviceDescription devDesc in allDevices)
            {
                // RemoveSpaces is applied to the description side so that it compares equal to the
                // fields GetArchiveItemIds wrote through the same function.
                if (RemoveSpaces(devDesc.DeviceInfo.Name) == stName)
                {
                    if (type == -1 || devDesc.DeviceIdentification.Type == type)
                    {
                        if (RemoveSpaces(devDesc.DeviceIdentification.Id) == id && RemoveSpaces(devDesc.DeviceIdentification.Version) == version)
                        {
                            path = GetDevicePath(devDesc.DeviceIdentification);
                            // The first matching description wins.
                            break;
                        }
                    }
                }
            }

            string tempFile = string.Empty;
            try
            {
                if (path != string.Empty)
                {
                    // Directory.GetFiles without a search option lists only files directly in the
                    // folder, so subfolders are not archived. Entries are stored under bare file
                    // names, which matches how extraction joins entry names with the old device
                    // path.
                    string[] fullPaths = Directory.GetFiles(path, "*.*");
                    string[] fileNames = new string[fullPaths.Length];
                    for (int i = 0; i < fullPaths.Length; i++)
                    {
                        fileNames[i] = Path.GetFileName(fullPaths[i]);
                    }

                    tempFile = System.IO.Path.GetTempFileName();
                    // A failed pack is passed on to the caller, so the temp file is never
                    // copied into the archive.
                    ZipHelper.Pack(tempFile, fullPaths, fileNames);

                    Stream input = null;
                    try
                    {
                        // The temp zip is read back and streamed out in buffer-sized chunks.
                        input = File.OpenRead(tempFile);
                        int count;
                        while ((count = input.Read(s_buffer, 0, s_buffer.Length)) > 0)
                        {
                            stream.Write(s_buffer, 0, count);
                        }
                    }
                    finally
                    {
                        if (input != null)
                            input.Close();
                    }
                }
            }
            finally
            {
                // Deletion is retried up to 10 times with 250 ms pauses, at most about 2.5 s. The
                // loop ends as soon as the file no longer exists, and an exception from
                // File.Delete is not caught here.
                if (tempFile != null)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        if (File.Exists(tempFile))
                            File.Delete(tempFile);
                        if (!File.Exists(tempFile))
                            break;
                        Thread.Sleep(250);
                    }
                }
            }
        }

        private string GetDevicePath(IRepositorySource source, IDeviceIdentification devId)
        {
            Uri uri = new Uri(source.LocationUrl);
            string path = uri.LocalPath;

            string id = EscapeString(devId.Id);
            string version = EscapeString(devId.Version);
            path = System.IO.Path.Combine(path, devId.Type.ToString() + "\\" + id + "\\" + version + "\\");

            return path;
        }

        /// <summary>
        /// Same path scheme, but the source is the one GetDevice returns for devId through its out
        /// parameter.
        /// </summary>
        private string GetDevicePath(IDeviceIdentification devId)
        {
            IRepositorySource source;
            DeviceDescriptionBase dev = (DeviceDescriptionBase)APEnvironment.DeviceRepository.GetDevice(devId, out source);

            Uri uri = new Uri(source.LocationUrl);
            string path = uri.LocalPath;

            string id = EscapeString(devId.Id);
            string version = EscapeString(devId.Version);
            path = System.IO.Path.Combine(path, devId.Type.ToString() + "\\" + id + "\\" + version + "\\");

            return path;
        }

        /// <summary>
        /// Computes the CRC-32 of a file's full contents in buffer-sized chunks; used to compare
        /// existing repository files with unpacked entries.
        /// </summary>
        private static long GetFileChecksum(string stPath)
        {
            Crc32 crc32 = new Crc32();
            using (Stream fileStream = File.OpenRead(stPath))
            {
                int nLength;
                while ((nLength = fileStream.Read(s_buffer, 0, s_buffer.Length)) > 0)
                {
                    crc32.Update(s_buffer, 0, nLength);
                }
            }
            return crc32.Value;
        }

        /// <summary>
        /// Passes null paths, so no repository is selected and all of them are searched.
        /// </summary>
        public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId,
            Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            return ExtractArchiveItem(stProjectFilePath, null, null, stArchiveItemId, stream, notifyHandler);
        }

        /// <summary>
        /// Trims, then deletes each run of exactly five spaces in one left-to-right pass, so a run
        /// of n spaces keeps n mod 5 of them. Example: "  A      B " becomes "A B".
        /// </summary>
        internal string RemoveSpaces(string stData)
        {
            return stData.Trim().Replace("     ", "");
        }
        /// <summary>
        /// Returns false only when the overwrite prompt answers Cancel. It returns true when the
        /// item was imported, skipped, already handled, identical to the existing device, or empty.
        /// </summary>
        public bool ExtractArchiveItem(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string stArchiveItemId, 
            Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            // extract the device to the device repository
            int type;
            if (!int.TryParse(GetDeviceTypeFromItemId(stArchiveItemId), out type))
            {
                type = -1;
            }
            string stName = GetDeviceNameFromItemId(stArchiveItemId);
            string id = GetDeviceIDFromItemId(stArchiveItemId);
            string version = GetDeviceVersionFromItemId(stArchiveItemId);
            
            //local repository
            IRepositorySource source = FindDeviceRepository(stDeviceRepositoryPath);
            IDeviceCollection allDevices;
            if (source != null)
                allDevices = APEnvironment.DeviceRepository.GetAllDevices(source);
            else
                allDevices = APEnvironment.DeviceRepository.GetAllDevices();

            bool bDestinationExists = false;
            IDeviceDescription availableDevice = null;
            foreach (IDeviceDescription devDesc in allDevices)
            {
                if (RemoveSpaces(devDesc.DeviceInfo.Name) == stName && RemoveSpaces(devDesc.DeviceIdentification.Id) == id &&
                    RemoveSpaces(devDesc.DeviceIdentification.Version) == version)
                {
                    // A type of -1 from a missing or unparsable field accepts any type.
                    if (devDesc.DeviceIdentification.Type == type || type == -1)
                    {
                        availableDevice = devDesc;
                        // If this name was already handled in this run with the same id and
                        // version, the item counts as done and nothing is unpacked.
                        if (_htInserted.ContainsKey(stName))
                        {
                            string[] idVersion = _htInserted[stName];
                            if (idVersion[0] == id &&
                                idVersion[1] == version)
                            {
                                return true;
                            }
                        }
                        bDestinationExists = true;
                        break;
                    }
                }
            }

            // Only the first id and version per name are remembered. They are recorded before
            // unpacking, so they stay even when the prompt later answers Skip or Cancel.
            if (!_htInserted.ContainsKey(stName))
            {
                _htInserted.Add(stName, new string[] { id, version });
            }

            string stTempFile = null;
            string stTempPath = null;
            FileStream fs = null;
            try
            {
                // The temp zip is named after the device name with invalid file-name chars
                // escaped; for example, "A:B" becomes "A%3AB.zip" in the temp folder.
                stTempFile = Path.Combine(Path.GetTempPath(), EscapeDeviceName(stName) + ".zip");
                fs = File.Create(stTempFile);
                int count;
                while ((count = stream.Read(s_buffer, 0, s_buffer.Length)) > 0)
                {
                    fs.Write(s_buffer, 0, count);
                }
                fs.Close();
                fs = null;
            }
            catch
            {
            }

            // ZipFile reads from the reopened temp file; an empty file skips all unpacking and the
            // method returns true.
            fs = File.Open(stTempFile, FileMode.Open);
            if (fs != null && fs.Length > 0)
            {
                try
                {
                    ZipFile zip = new ZipFile(fs);
                    stTempPath = Path.GetTempPath();
                    // Each item is unpacked into a new folder named by a fresh GUID, so entries
                    // from different items never mix.
                    stTempPath = Path.Combine(stTempPath, Guid.NewGuid().ToString());
                    FileSystemHelper.CreateDirectoryIfNotExisting(stTempPath);

                    // Unpack device to temp directory
                    string stDeviceFile = string.Empty;
                    string stOldPath = string.Empty;
                    // bSameFiles starts true. It is cleared when there is no existing device, when
                    // an entry's CRC differs from the file of the same name in the existing
                    // folder, or when that file is missing. Files that exist only in the existing
                    // folder are not checked.
                    bool bSameFiles = true;
                    if (availableDevice != null)
                    {
                        //get path of available device
                        if (source != null)
                        {
                            stOldPath = GetDevicePath(source, availableDevice.DeviceIdentification);
                        }
                        else
                        {
                            stOldPath = GetDevicePath(availableDevice.DeviceIdentification);
                        }
                    }
                    else
                    {
                        bSameFiles = false;
                    }

                    foreach (ZipEntry entry in zip)
                    {
                        string newfile = stTempPath + "\\" + entry.Name;
                        // Entries whose full path resolves outside the temp folder, such as names
                        // with .. segments, are skipped and not written.
                        if (!IsInsideDirectory(stTempPath, newfile))
                        {
                            continue;
                        }
                        Stream stzip = zip.GetInputStream(entry);
                        FileStream fout = null;
                        fout = System.IO.File.Create(newfile);
                        // The CRC is computed from the bytes as they are written, so the unpacked
                        // file is not read again for the comparison.
                        Crc32 crc32 = new Crc32();
                        if (fout != null)
                        {
                            int l;
                            while ((l = stzip.Read(s_buffer, 0, s_buffer.Length)) > 0)
                            {
                                fout.Write(s_buffer, 0, l);
                                crc32.Update(s_buffer, 0, l);
                            }
                            fout.Close();
                        }
                        //compare device contents with file in repository
                        if (!string.IsNullOrEmpty(stOldPath))
                        {
                            string stOldFile = Path.Combine(stOldPath, entry.Name);
                            if (System.IO.File.Exists(stOldFile))
                            {
                                // GetFileChecksum reuses s_buffer, which is no longer needed
                                // because the entry's copy loop has finished.
                                long crc = GetFileChecksum(stOldFile);
                                //checksums are not equal
                                if (crc != crc32.Value)
                                {
                                    bSameFiles = false;
                                }
                            }
                            else
                            {
                                //file does not exist
                                bSameFiles = false;
                            }
                        }
                        // The entry named exactly device.xml is the file passed to the import;
                        // without it, no import happens.
                        if (entry.Name == "device.xml")
                        {
                            stDeviceFile = newfile;
                        }
                    }

                    // An existing device whose files all match is left alone, with no prompt.
                    if (bDestinationExists)
                    {
                        if (bSameFiles)
                        {
                            return true;
                        }
                    }

                    // An existing device needs an answer. Overwrite goes on to import, Cancel
                    // returns false, and Skip, any other value or a missing handler return true
                    // without importing.
                    if (bDestinationExists)
                    {
                        PromptOverwriteResult result = PromptOverwriteResult.Skip;
                        if (notifyHandler != null)
                        {
                            result = notifyHandler.PromptOverwrite(stName, null);
                        }
                        switch (result)
                        {
                            case PromptOverwriteResult.Overwrite:
                                break;
                            case PromptOverwriteResult.Cancel:
                                return false;
                            case PromptOverwriteResult.Skip:
                            default:
                                return true;
                        }
                    }

                    // Import exceptions do not propagate: they go to PromptError when a handler
                    // exists, and the method still returns true.
                    if (stDeviceFile != string.Empty)
                    {
                        try
                        {
                            APEnvironment.DeviceRepository.ImportDeviceNoSaveDeviceCache(stDeviceFile, source);
                        }
                        catch (Exception catchedException)
                        {
                            if (notifyHandler != null)
                                notifyHandler.PromptError(stDeviceFile, catchedException.ToString());
                        }
                    }
                    zip.Close();
                }
                finally
                {
                    // This block also runs on the early returns above, so the temp folder (deleted
                    // recursively) and the temp zip are removed on every path through the try.
                    if (stTempPath != null)
                    {
                        for (int i = 0; i < 10; i++)
                        {
                            if (Directory.Exists(stTempPath))
                                Directory.Delete(stTempPath, true);
                            if (!Directory.Exists(stTempPath))
                                break;
                            Thread.Sleep(250);
                        }
                    }
                    // The zip stream is closed before the temp zip is deleted, so its open handle
                    // does not block the deletion.
                    if (fs != null)
                    {
                        fs.Close();
                    }
                    if (stTempFile != null)
                    {
                        for (int i = 0; i < 10; i++)
                        {
                            if (File.Exists(stTempFile))
                                File.Delete(stTempFile);
                            if (!File.Exists(stTempFile))
                                break;
                            Thread.Sleep(250);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Both paths are made absolute, and a separator is appended to the base so that
        /// "C:\Temp\ab2\x" does not count as inside "C:\Temp\ab". Example: "C:\Temp\ab\..\evil.txt"
        /// resolves to "C:\Temp\evil.txt" and fails the prefix check, which ignores case.
        /// </summary>
        private static bool IsInsideDirectory(string stBasePath, string stPath)
        {
            string stFullBase = Path.GetFullPath(stBasePath);
            if (!stFullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                stFullBase += Path.DirectorySeparatorChar;
            }
            string stFullPath = Path.GetFullPath(stPath);
            return stFullPath.StartsWith(stFullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the first source whose name or location URL equals the argument, ignoring case;
        /// a null argument or no match returns null.
        /// </summary>
        private static IRepositorySource FindDeviceRepository(string stRootPathOrName)
        {
            foreach (IRepositorySource source in APEnvironment.DeviceRepository.Sources)
            {
                if (stRootPathOrName != null &&
                    string.Compare(source.RepositoryName, stRootPathOrName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return source;
                }
                if (stRootPathOrName != null &&
                    string.Compare(source.LocationUrl, stRootPathOrName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return source;
                }
            }
            return null;
        }

        /// <summary>
        /// Each invalid file-name char is replaced by its Uri.EscapeDataString form, e.g. ':'
        /// becomes "%3A". A char that escaping leaves unchanged is removed instead, so none of
        /// those chars remain.
        /// </summary>
        private static string EscapeDeviceName(string stName)
        {
            Debug.Assert(stName != null);
            foreach (char wrong in System.IO.Path.GetInvalidFileNameChars())
            {
                string encoded = new string(wrong, 1);
                encoded = Uri.EscapeDataString(encoded);
                if (encoded == wrong.ToString())
                {
                    encoded = string.Empty;
                }
                stName = stName.Replace(wrong.ToString(), encoded);
            }
            return stName;
        }
    }
}
