// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type IoVoidConnection: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>An IO deliberately connected to nothing.</summary>
    [TypeGuid("{3D6A0B94-7E25-4F18-A9C3-51E8F27B0D64}")]
    public class IoVoidConnection : GenericObject2, IIoVoidConnection
    {
        public EIoConnectionType ConnectionType
        {
            get { return EIoConnectionType.Void; }
        }

        /// <summary>Shown as "&lt;void&gt;".</summary>
        public string Display()
        {
            return "<void>";
        }

        /// <summary>Stored as the empty text.</summary>
        public string Serialize()
        {
            return string.Empty;
        }
    }
}
