// Stand-in of the host's Subversion integration plug-in (type ObjectData): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>
    /// The data file of an object in the working copy and the repository: its name and parent, then the object as the
    /// object manager exports it (meta data, then the object in the host's binary archive format).
    /// </summary>
    public class ObjectData
    {
        const string MAGIC = "ELREVIA-SVNOBJ-1";
        static readonly Guid ARCHIVE_WRITER = new Guid("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}");
        static readonly Guid ARCHIVE_READER = new Guid("{fc219efa-ad09-425e-9f61-dd7d291245d0}");

        public string Name { get; private set; }

        public Guid ParentGuid { get; private set; }

        public byte[] Meta { get; private set; }

        public byte[] Data { get; private set; }

        /// <summary>The data file of the object of the project, or null if the object can't be archived (it stays out of version control).</summary>
        public static byte[] Export(int nProjectHandle, Guid objectGuid)
        {
            var objectManager = (IObjectManager6)SystemInstances.ObjectMgr;
            if (!objectManager.ExistsObject(nProjectHandle, objectGuid))
                return null;
            IMetaObject metaObject = objectManager.GetObjectToRead(nProjectHandle, objectGuid);
            var meta = new MemoryStream();
            var data = new MemoryStream();
            try
            {
                objectManager.ExportObject(nProjectHandle, objectGuid, meta, data, ARCHIVE_WRITER);
            }
            catch (ArgumentException)
            {
                return null;
            }
            var result = new MemoryStream();
            var writer = new BinaryWriter(result, Encoding.UTF8);
            writer.Write(MAGIC);
            writer.Write(metaObject.Name ?? "");
            writer.Write(metaObject.ParentObjectGuid.ToByteArray());
            writer.Write(meta.Length);
            writer.Write(meta.ToArray());
            writer.Write(data.Length);
            writer.Write(data.ToArray());
            writer.Flush();
            return result.ToArray();
        }

        public static ObjectData Read(byte[] file)
        {
            var reader = new BinaryReader(new MemoryStream(file), Encoding.UTF8);
            if (reader.ReadString() != MAGIC)
                throw new SvnException("The data file of an object is damaged.");
            var result = new ObjectData { Name = reader.ReadString(), ParentGuid = new Guid(reader.ReadBytes(16)) };
            result.Meta = reader.ReadBytes((int)reader.ReadInt64());
            result.Data = reader.ReadBytes((int)reader.ReadInt64());
            return result;
        }

        /// <summary>Makes the object again (as the object manager imports it).</summary>
        public IObject CreateObject()
        {
            Guid factoryGuid = Guid.Empty, objectGuid = Guid.Empty;
            IObject obj = null;
            string stName = null;
            IObjectProperty[] properties = null;
            ((IObjectManager6)SystemInstances.ObjectMgr).ImportObject(new MemoryStream(Meta), new MemoryStream(Data), ARCHIVE_READER, ref factoryGuid, ref objectGuid, ref obj, ref stName, ref properties);
            return obj;
        }

        public static bool Same(byte[] a, byte[] b)
        {
            if (a == null || b == null)
                return a == b;
            return a.SequenceEqual(b);
        }
    }
}
