/*
 * Byte-backed enumeration whose explicit values 0 to 4 fix the stored numeric form of each
 * identification kind.
 */
namespace PELTELOR.ElreVia.SafetyOnline
{
    /// <summary>
    /// Kind of identification used to connect to a safety device.
    /// </summary>
    internal enum ConnectIdentSetting : byte
    {
        USER = 0,
        ID = 1,
        NODE_NAME = 2,
        HOST_ID = 3,
        PROJECT_NAME = 4,
    }
}
