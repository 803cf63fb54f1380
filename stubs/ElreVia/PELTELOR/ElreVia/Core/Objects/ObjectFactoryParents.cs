// Stand-in of the host (IDE core): IObjectFactory.AcceptsParentObject, as an extension member (the stand-in's interface has implementers without it).
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Whether a factory's object may be added below a parent.</summary>
    public static class ObjectFactoryParents
    {
        extension(IObjectFactory factory)
        {
            /// <summary>The factory's own AcceptsParentObject(IObject) when it has one; else any parent is accepted.</summary>
            public bool AcceptsParentObject(IObject parentObject)
            {
                MethodInfo method = factory.GetType().GetMethod("AcceptsParentObject", BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(IObject) }, null);
                return method == null || (bool)method.Invoke(factory, new object[] { parentObject });
            }
        }
    }
}
