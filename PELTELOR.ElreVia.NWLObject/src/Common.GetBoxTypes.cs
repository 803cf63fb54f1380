// Written for this build: a member of the plug-in's helpers (Common) that its PLCopen XML type visitor calls and that was
// not shipped: the names and types of a box's parameters, as the box holds them.
using System;
using System.Linq;

namespace PELTELOR.ElreVia.NWLObject
{
    public static partial class Common
    {
        /// <summary>The box's input parameters, then its output parameters (names and types as the box holds them; objectGuid is not looked up).</summary>
        internal static void GetBoxTypes(IBoxTreeBox box, Guid objectGuid, out string[] names, out string[] types)
        {
            names = box.InputParams.Names.Concat(box.OutputParams.Names).ToArray();
            types = box.InputParams.Types.Concat(box.OutputParams.Types).ToArray();
        }
    }
}
