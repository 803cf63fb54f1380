// Stand-in of the host (IDE core) type ParamType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>
    /// The type of a gateway driver parameter. Callers of two host versions name the same types differently
    /// (PT_INT16 or I2, PT_STRING or WSTRING); both names stand here, with the same values.
    /// </summary>
    public enum ParamType
    {
        PT_BOOL,
        PT_BYTE,
        PT_CHAR,
        PT_DOUBLE,
        PT_INT16,
        PT_INT32,
        PT_INT64,
        PT_INT8,
        PT_FLOAT,
        PT_CSTRING,
        PT_STRING,
        PT_UINT16,
        PT_UINT32,
        PT_UINT64,

        BOOL = PT_BOOL,
        BYTE = PT_BYTE,
        CHAR = PT_CHAR,
        DOUBLE = PT_DOUBLE,
        I2 = PT_INT16,
        I4 = PT_INT32,
        I8 = PT_INT64,
        SBYTE = PT_INT8,
        FLOAT = PT_FLOAT,
        STRING = PT_CSTRING,
        WSTRING = PT_STRING,
        UI2 = PT_UINT16,
        UI4 = PT_UINT32,
        UI8 = PT_UINT64,
        String = PT_STRING,
    }
}
