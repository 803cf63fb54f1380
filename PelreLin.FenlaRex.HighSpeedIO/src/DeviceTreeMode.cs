// Written for this build (part 056's own missing code): the depth below a node that the family's project structure
// helper (GetChildren<T>(node, level)) searches, as 056's utilities name it.
namespace PelreLin.FenlaRex.HighSpeedIO
{
    internal static class DeviceTreeMode
    {
        /// <summary>The direct children of the node (the sub-devices of the same device).</summary>
        internal const int ChildrenOfSameDevice = 1;
    }
}
