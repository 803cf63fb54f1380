// Stand-in of the host (IDE core) type ChannelType : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditorProfibus.Controls
{
    /// <summary>Type of an IO channel of a PROFIBUS slave.</summary>
    public enum ChannelType
    {
        BOOL,
        INT,
        UINT,
        REAL32,
        STRUCT,
        ARRAY
    }
}
