// Missing file of this part (not shipped), written for this build with only the members its callers use.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace License
{
    /// <summary>
    /// The product registry kept as the auxiliary file entry "OccuranceRegistry" of a project:
    /// &lt;OccuranceRegistry ProductName="..." ProductVersion="..." /&gt;. In a project file (a zip
    /// archive of the host) the entry is "AuxiliaryFileEntries/OccuranceRegistry".
    /// </summary>
    internal class OccuranceRegistryService : IOccuranceRegistryService
    {
        internal const string EntryName = "OccuranceRegistry";
        const string ProjectFileEntryName = "AuxiliaryFileEntries/" + EntryName;

        public IOccuranceRegistry Create()
        {
            return new OccuranceRegistry();
        }

        public IOccuranceRegistry Load(int projectHandle)
        {
            if (!AP.ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle, EntryName))
                return null;
            using (var stream = new MemoryStream())
            {
                AP.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, EntryName, stream);
                stream.Seek(0, SeekOrigin.Begin);
                return Read(stream);
            }
        }

        /// <summary>Null also when the stream is no project file of the host.</summary>
        public IOccuranceRegistry Load(Stream projectStream)
        {
            try
            {
                using (var archive = new ZipArchive(projectStream, ZipArchiveMode.Read, true))
                {
                    ZipArchiveEntry entry = archive.Entries.FirstOrDefault(e => e.FullName == ProjectFileEntryName);
                    if (entry == null)
                        return null;
                    using (Stream stream = entry.Open())
                        return Read(stream);
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        public void Save(int projectHandle, IOccuranceRegistry registry)
        {
            if (registry == null)
                throw new ArgumentNullException("registry");
            using (var stream = new MemoryStream())
            {
                new XElement("OccuranceRegistry",
                    registry.ProductName == null ? null : new XAttribute("ProductName", registry.ProductName),
                    registry.ProductVersion == null ? null : new XAttribute("ProductVersion", registry.ProductVersion)).Save(stream);
                AP.ObjectMgr.PutAuxiliaryFileEntry(projectHandle, EntryName, stream);
            }
        }

        static IOccuranceRegistry Read(Stream stream)
        {
            XElement root = XElement.Load(stream);
            return new OccuranceRegistry
            {
                ProductName = (string)root.Attribute("ProductName"),
                ProductVersion = (string)root.Attribute("ProductVersion")
            };
        }

        class OccuranceRegistry : IOccuranceRegistry
        {
            public string ProductName { get; set; }

            public string ProductVersion { get; set; }
        }
    }
}
