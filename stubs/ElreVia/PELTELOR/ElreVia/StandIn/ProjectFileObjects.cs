// Stand-in of the host (IDE core) type ProjectFileObjects: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The objects in a project file of the stand-in (a zip archive). An object whose type has a type guid is stored
    /// as the entries "&lt;object guid&gt;.object" (the object in the binary archive format) and "&lt;object guid&gt;.meta"
    /// (its name, parent and place, a dictionary in that format) - the entry names of a compiled library - and, when parts
    /// put properties on it, "&lt;object guid&gt;.properties" (an array of them); an object or property that can't be
    /// archived stays in memory only, and the message store says so. Entries "&lt;name&gt;.auxiliary" (as a compiled library
    /// has them) are read as auxiliary file entries.
    /// </summary>
    internal static class ProjectFileObjects
    {
        const string OBJECT = ".object", META = ".meta", PROPERTIES = ".properties", AUXILIARY = ".auxiliary";

        internal static void Write(ObjectManager objectManager, int nProjectHandle, ZipArchive archive)
        {
            foreach (Guid objectGuid in objectManager.GetAllObjects(nProjectHandle))
            {
                IMetaObject metaObject = objectManager.GetObjectToRead(nProjectHandle, objectGuid);
                if (metaObject?.Object == null)
                    continue;
                byte[] objectData, metaData;
                try
                {
                    objectData = Archive(metaObject.Object);
                    metaData = Archive(new Dictionary<string, object>
                    {
                        { "Name", metaObject.Name },
                        { "ParentObjectGuid", metaObject.ParentObjectGuid },
                        { "Index", metaObject.Index }
                    });
                }
                catch (ArgumentException ex)
                {
                    // The object (its type has no type guid) or a value of it can't be archived: it stays in memory only.
                    EventHandlerCalls.ReportError(string.Format("The object '{0}' is not saved in the project file: {1}", metaObject.Name, ex.Message));
                    continue;
                }
                Put(archive, objectGuid + OBJECT, objectData);
                Put(archive, objectGuid + META, metaData);
                IObjectProperty[] properties = ArchivableProperties(metaObject);
                if (properties.Length > 0)
                    Put(archive, objectGuid + PROPERTIES, Archive(properties));
            }
        }

        /// <summary>The properties that parts put on the object (not the device property, which its device gives) that can be archived.</summary>
        static IObjectProperty[] ArchivableProperties(IMetaObject metaObject)
        {
            var properties = new List<IObjectProperty>();
            foreach (IObjectProperty property in metaObject.Properties.Where(p => !(p is DeviceProperty)))
            {
                try
                {
                    Archive(property);
                    properties.Add(property);
                }
                catch (ArgumentException ex)
                {
                    EventHandlerCalls.ReportError(string.Format("A property of the object '{0}' is not saved in the project file: {1}", metaObject.Name, ex.Message));
                }
            }
            return properties.ToArray();
        }

        internal static void Read(ObjectManager objectManager, int nProjectHandle, ZipArchive archive)
        {
            var objects = new Dictionary<Guid, Tuple<IObject, string, Guid, int, IObjectProperty[]>>();
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                if (entry.FullName.EndsWith(AUXILIARY, StringComparison.OrdinalIgnoreCase) && entry.FullName.IndexOf('/') < 0)
                {
                    objectManager.PutAuxiliaryFileEntry(nProjectHandle, entry.FullName.Substring(0, entry.FullName.Length - AUXILIARY.Length), new MemoryStream(Content(entry)));
                    continue;
                }
                Guid objectGuid;
                if (!entry.FullName.EndsWith(OBJECT, StringComparison.OrdinalIgnoreCase)
                    || !Guid.TryParse(entry.FullName.Substring(0, entry.FullName.Length - OBJECT.Length), out objectGuid))
                    continue;
                ZipArchiveEntry metaEntry = archive.GetEntry(objectGuid + META);
                if (metaEntry == null)
                    continue;
                try
                {
                    var obj = (IObject)Unarchive(Content(entry));
                    var meta = (Dictionary<string, object>)Unarchive(Content(metaEntry));
                    objects[objectGuid] = Tuple.Create(obj, (string)meta["Name"], (Guid)meta["ParentObjectGuid"], (int)meta["Index"], Properties(archive, objectGuid));
                }
                catch (Exception ex) when (IsUnreadable(ex))
                {
                    // Not an object of the stand-in's layout, or its type is not loaded: left out.
                }
            }
            // Parents before their children, each in its place; a load is no add: neither the add's events nor the
            // objects' place rules are raised or asked.
            var added = new HashSet<Guid>();
            var loaded = new List<Guid>();
            bool bProgress = true;
            while (bProgress)
            {
                bProgress = false;
                foreach (var pair in objects.Where(o => !added.Contains(o.Key)).OrderBy(o => o.Value.Item4).ToList())
                {
                    Guid parentGuid = pair.Value.Item3;
                    if (parentGuid != Guid.Empty && !added.Contains(parentGuid))
                        continue;
                    objectManager.LoadObject(nProjectHandle, parentGuid, pair.Key, pair.Value.Item1, pair.Value.Item2, pair.Value.Item5);
                    added.Add(pair.Key);
                    loaded.Add(pair.Key);
                    bProgress = true;
                }
            }
            // Once all are in place, each read object is told as loaded (parents before their children).
            foreach (Guid objectGuid in loaded)
                objectManager.RaiseObjectLoaded(nProjectHandle, objectGuid);
        }

        /// <summary>The properties of the object in the file; none when it has none or they can't be read (their type is not loaded).</summary>
        static IObjectProperty[] Properties(ZipArchive archive, Guid objectGuid)
        {
            ZipArchiveEntry entry = archive.GetEntry(objectGuid + PROPERTIES);
            try
            {
                return entry == null ? new IObjectProperty[0] : (IObjectProperty[])Unarchive(Content(entry));
            }
            catch (Exception ex) when (IsUnreadable(ex))
            {
                return new IObjectProperty[0];
            }
        }

        static bool IsUnreadable(Exception ex)
        {
            return ex is InvalidDataException || ex is InvalidCastException || ex is KeyNotFoundException || ex is InvalidOperationException || ex is ArgumentException;
        }

        static byte[] Archive(object value)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream, Encoding.UTF8);
            writer.Write(Encoding.UTF8.CodePage);
            BinaryArchive.WriteValue(writer, value);
            writer.Flush();
            return stream.ToArray();
        }

        static object Unarchive(byte[] data)
        {
            var stream = new MemoryStream(data);
            int nCodePage = new BinaryReader(stream).ReadInt32();
            return BinaryArchive.ReadValue(new BinaryReader(stream, Encoding.GetEncoding(nCodePage)));
        }

        static void Put(ZipArchive archive, string stName, byte[] data)
        {
            using (Stream stream = archive.CreateEntry(stName).Open())
                stream.Write(data, 0, data.Length);
        }

        static byte[] Content(ZipArchiveEntry entry)
        {
            var buffer = new MemoryStream();
            using (Stream stream = entry.Open())
                stream.CopyTo(buffer);
            return buffer.ToArray();
        }
    }
}
