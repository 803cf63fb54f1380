using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
    /// This class handles data which are transfered from one structured view to other during drag and drop.
	/// </summary>
    [TypeGuid("{52B8E466-AE11-4231-8252-B63958C1337C}")]
    [StorageVersion("3.3.0.0")]
    public class DragData : GenericObject2, INavigatorDragData
    {
        /// <summary>
        /// Each member carries DefaultSerialization with a fixed name. Those names are the stored
        /// keys, so renaming a property must not change them.
        /// </summary>
        private int _sourceProcessHandle;
        /// <summary>
        /// Process the objects belong to
        /// </summary>
        [DefaultSerialization("SourceProcessHandle")]
        [StorageVersion("3.3.0.0")]
        public int SourceProcessHandle
        {
            get { return _sourceProcessHandle; }
            set { _sourceProcessHandle = value; }
        }

        private int _sourceProjectHandle;
        /// <summary>
        /// Project the objects belong to
        /// </summary>
        [DefaultSerialization("SourceProjectHandle")]
        [StorageVersion("3.3.0.0")]
        public int SourceProjectHandle
        {
            get { return _sourceProjectHandle; }
            set { _sourceProjectHandle = value; }
        }

        /// <summary>
        /// Guid of view the objects belong to
        /// </summary>

        [DefaultSerialization("SourceStructuredViewGuid")]
        [StorageVersion("3.3.0.0")]
        public Guid SourceStructuredViewGuid
        {
            get { return _sourceStructuredViewGuid; }
            set { _sourceStructuredViewGuid = value; }
        }

        /// <summary>
        /// ObjectGuids identify the dragged objects, and ObjectData holds their serialized content.
        /// The source handles and view guid let the drop target tell a drop within the same view
        /// from one in another.
        /// </summary>
        private Guid _sourceStructuredViewGuid;

        /// <summary>
        /// Guids of the dragged objects
        /// </summary>
        [DefaultSerialization("ObjectGuids")]
        [StorageVersion("3.3.0.0")]
        public Guid[] ObjectGuids
        {
            get { return _objectGuids; }
            set { _objectGuids = value; }
        }

        private Guid[] _objectGuids;

        /// <summary>
        /// Byte array with the dragged objects
        /// </summary>
        [DefaultSerialization("ObjectData")]
        [StorageVersion("3.3.0.0")]
        public byte[] ObjectData;

    }
}
