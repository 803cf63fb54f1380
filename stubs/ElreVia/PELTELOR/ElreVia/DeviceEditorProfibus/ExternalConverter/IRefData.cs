// Stand-in of the host (IDE core) type IRefData : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter
{
    /// <summary>A named parameter at a byte offset of the parameter block.</summary>
    public interface IRefData
    {
        string GetName();

        uint GetOffset();

        bool IsVisible();

        bool IsEditable();

        string GetRangeText();

        long GetDefault();

        /// <summary>The integer type, or null for a bit field.</summary>
        IInteger GetInteger();

        /// <summary>The bits within the byte, or null for a whole integer.</summary>
        IBitField GetBitField();

        /// <summary>Named values, or null.</summary>
        IEnumValue[] GetEnumValues();

        /// <summary>Allowed range, or null.</summary>
        IRange GetRange();

        /// <summary>Allowed values, or null.</summary>
        long[] GetValues();
    }
}
