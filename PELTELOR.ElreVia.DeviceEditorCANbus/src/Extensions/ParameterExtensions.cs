// Written for this build: part of the CAN bus device editor's code that was not shipped with 021 (extensions of the host's parameters).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Extensions
{
    internal static class ParameterExtensions
    {
        /// <summary>Whether the user may write the parameter in the project (offline access).</summary>
        public static bool IsWritable(this IParameter parameter)
        {
            AccessRight access = parameter.GetAccessRight(false);
            return access == AccessRight.Write || access == AccessRight.ReadWrite;
        }
    }
}
