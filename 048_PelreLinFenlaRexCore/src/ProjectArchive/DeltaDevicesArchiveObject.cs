using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Archive;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.ProjectArchive
{
    [StorageVersion("1.0.0.1")]
    [TypeGuid("{E9571629-A7C9-4E3F-86B2-A4FD4B9EFF0A}")]
    public class DeltaDevicesArchiveObject : GenericObject2, IDeltaArchiveObject
    {
        /// <summary>
        /// Same value as the TypeGuid attribute on the class; Namespace returns it.
        /// </summary>
        internal static readonly Guid TYPE_GUID = new Guid("{E9571629-A7C9-4E3F-86B2-A4FD4B9EFF0A}");

        public DeltaDevicesArchiveObject() { }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("ProductVersion")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public string ProductVersion
        {
            get; set;
        }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("FieldbusArchives")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public List<IFieldbusArchive> FieldbusArchives
        {
            get; set;
        }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("DeviceArchives")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public List<IDeviceArchive> DeviceArchives
        {
            get; set;
        }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("BridgeArchives")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public List<IBridgeArchive> BridgeArchives
        {
            get; set;
        }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("PortArchives")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public List<IPortArchive> PortArchives
        {
            get; set;
        }

        [StorageVersion("1.0.0.1-1.2.99.0")]
        [DefaultSerialization("CompatibilityController")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageIgnorable]
        protected CompatibilityController CompatibilityController
        {
            // The private setter means only this class assigns it, which it does only in
            // BeforeSerialize.
            get; private set;
        }

        #region IObject

        public IMetaObject MetaObject { get; set; }

        public Guid Namespace { get => TYPE_GUID; }

        public bool CanRename { get => false; }

        /// <summary>
        /// Builds a new empty array on each read.
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects => new List<IEmbeddedObject>().ToArray();

        public IUniqueIdGenerator UniqueIdGenerator => null ;
        #endregion

        public bool CheckName(string stName) => true;

        public void HandleRenamed(){}

        public string GetPositionText(long nPosition) => string.Empty;

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;

        public bool AcceptsParentObject(IObject parentObject) => true;

        public bool AcceptsChildObject(Type childObjectType) => false;

        public int CheckRelationships(IObject parentObject, IObject[] childObjects) => 0;

        public override void BeforeSerialize(IArchiveVersionInfo info)
        {
            // Sets a default first; the block below overwrites it whenever a target version is
            // known.
            ProductVersion = CompatibilityController.GetProductVersionStr();
            if (info != null)
            {
                var ver = info.GetTargetVersion(this);
                if (ver != null)
                {
                    if (ver <= new Version("1.2.99.0"))
                    {
                        CompatibilityController = new CompatibilityController();
                    }
                    ProductVersion = ver.ToString(3);
                }
            }

            // Base handling runs only after the properties above are set.
            base.BeforeSerialize(info);
        }
    }
}
