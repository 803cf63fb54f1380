// Stand-in of the host (IDE core): calls of ILibManObject and ILibManObject2 that the stand-in's interfaces leave out (they have implementers without them), as extension members.
using System;
using System.Reflection;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Whether a library manager holds a reference, and references made from a file path (also converted by a project
    /// converter): the library manager's own methods of these names (its class has them; e.g. part 180's).
    /// </summary>
    public static class LibManObjectItemCalls
    {
        static object Call(object target, string stName, Type[] types, object[] arguments)
        {
            MethodInfo method = target.GetType().GetMethod(stName, BindingFlags.Public | BindingFlags.Instance, null, types, null);
            if (method == null)
                throw new NotSupportedException(string.Format("The library manager {0} has no {1}.", target.GetType().Name, stName));
            try
            {
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        extension(ILibManObject libMan)
        {
            public bool Contains(ILibManItem item)
            {
                return (bool)Call(libMan, "Contains", new[] { typeof(ILibManItem) }, new object[] { item });
            }

            public ILibManItem CreateUnmanagedLibManItem(string stPath)
            {
                return (ILibManItem)Call(libMan, "CreateUnmanagedLibManItem", new[] { typeof(string) }, new object[] { stPath });
            }

            public ILibManItem CreateConvertedLibManItem(string stPath, Guid projectConverterFactoryGuid)
            {
                return (ILibManItem)Call(libMan, "CreateConvertedLibManItem", new[] { typeof(string), typeof(Guid) }, new object[] { stPath, projectConverterFactoryGuid });
            }
        }

        extension(ILibManObject2 libMan)
        {
            public ILibManItem CreateUnmanagedLibManItem(string stPath, long nItemId)
            {
                return (ILibManItem)Call(libMan, "CreateUnmanagedLibManItem", new[] { typeof(string), typeof(long) }, new object[] { stPath, nItemId });
            }

            public ILibManItem CreateConvertedLibManItem(string stPath, Guid projectConverterFactoryGuid, long nItemId)
            {
                return (ILibManItem)Call(libMan, "CreateConvertedLibManItem", new[] { typeof(string), typeof(Guid), typeof(long) }, new object[] { stPath, projectConverterFactoryGuid, nItemId });
            }
        }
    }
}
