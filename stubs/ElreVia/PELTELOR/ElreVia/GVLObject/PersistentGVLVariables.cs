// Stand-in of the host (IDE core) type PersistentGVLVariables: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Reflection;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>The variables of a persistent list in the new mode, as an extension member (the interface has implementers without it).</summary>
    public static class PersistentGVLVariables
    {
        extension(IPersistentGVLObject4 gvl)
        {
            /// <summary>The list's own GetNewModeVarList() when it has one; else none.</summary>
            public List<IVariable> GetNewModeVarList()
            {
                MethodInfo method = gvl?.GetType().GetMethod("GetNewModeVarList", BindingFlags.Public | BindingFlags.Instance, null, System.Type.EmptyTypes, null);
                return method?.Invoke(gvl, null) as List<IVariable> ?? new List<IVariable>();
            }
        }
    }
}
