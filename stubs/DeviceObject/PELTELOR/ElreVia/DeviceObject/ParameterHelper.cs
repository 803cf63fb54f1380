// Stand-in half of the host's device object plug-in (type ParameterHelper): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Type names of parameters.</summary>
    internal static class ParameterHelper
    {
        public static string GetSymbolicTypeName(DataElementBase dataElement)
        {
            return dataElement.GetTypeName(string.Empty);
        }

        public static string GetGlobalTypeName(Parameter parameter, out string stTypeName)
        {
            stTypeName = parameter.DataElementBase.GetTypeName(string.Empty);
            return stTypeName;
        }
    }
}
