// Stand-in of the host (IDE core) type FolderObject: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The host's folder object (under the host's type guid): it groups the objects below it in a structured view.</summary>
    [TypeGuid("{738BEA1E-99BB-4f04-90BB-A7A567E74E3A}")]
    public class FolderObject : IFolderObject, ICloneable
    {
        [DefaultSerialization("StructuredViewGuid")]
        Guid _structuredViewGuid;

        public Guid StructuredViewGuid
        {
            get { return _structuredViewGuid; }
            set { _structuredViewGuid = value; }
        }

        public IMetaObject MetaObject { get; set; }

        public object Clone()
        {
            var clone = (FolderObject)MemberwiseClone();
            clone.MetaObject = null;
            return clone;
        }
    }
}
