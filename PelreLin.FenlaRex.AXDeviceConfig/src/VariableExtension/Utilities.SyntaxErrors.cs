// Written for this build: the missing piece of 034's partial VariableExtension.Utilities: whether the parse of a
// persistent-variable list found more syntax errors than its instance-path entries explain (each entry of the list's
// new mode is an instance path, which the declaration parser reports as an error of its own).
using PelreLin.FenlaRex.AXDeviceConfig.VariableExtension.ImportExport;
using PELTELOR.ElreVia.GVLObject;

using PelreLin.FenlaRex.AXDeviceConfig.VariableExtension.ImportExport;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
    public static partial class Utilities
    {
        internal static bool HaveMoreSyntaxError(int nMessageCount)
        {
            if (!IsPersistentVars())
            {
                return false;
            }
            var newModeObject = OnlineVarsHelper.GetNewModeObject();
            int nExpected = newModeObject == null ? 0 : newModeObject.GetNewModeVarList().Count;
            return nMessageCount > nExpected;
        }
    }
}
