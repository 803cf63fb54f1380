// Stand-in of the host (IDE core) type ObjectPositionText: a plain replacement so the parts compile and run; not the real host.
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// The host's IObject.GetPositionText, as an extension: the stand-in's IObject does not declare it, since not every
    /// object class of this build (test doubles, stand-ins) has it.
    /// </summary>
    public static class ObjectPositionText
    {
        /// <summary>The object's own text for a position in it (its public GetPositionText(long)), or null when it has none.</summary>
        public static string GetPositionText(this IObject obj, long nPosition)
        {
            MethodInfo method = obj?.GetType().GetMethod("GetPositionText", new[] { typeof(long) });
            return method == null ? null : (string)method.Invoke(obj, new object[] { nPosition });
        }
    }
}
