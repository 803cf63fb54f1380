// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (its data layer: the raw data type of a signal).
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    /// <summary>The raw data type of a signal's bits.</summary>
    public enum J1939Datatype
    {
        UNSIGNED,
        SIGNED,
        FLOAT,
        DOUBLE
    }

    /// <summary>The shown text of a raw data type.</summary>
    public static class J1939DatatypeExtensions
    {
        public static string ToFriendlyString(this J1939Datatype datatype)
        {
            switch (datatype)
            {
                case J1939Datatype.SIGNED:
                    return Strings.Signed;
                case J1939Datatype.FLOAT:
                    return Strings.Float;
                case J1939Datatype.DOUBLE:
                    return Strings.Double;
                default:
                    return Strings.Unsigned;
            }
        }
    }
}
