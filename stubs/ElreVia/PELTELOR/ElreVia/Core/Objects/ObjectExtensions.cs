// Stand-in of the host (IDE core) type ObjectExtensions: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// Members of the host's IObject that the stand-in's interface leaves out (parts and tests implement it): they
    /// read the object's own member of that name when it has one.
    /// </summary>
    public static class ObjectExtensions
    {
        extension(IObject obj)
        {
            /// <summary>The object's embedded objects (its EmbeddedObjects member), or none.</summary>
            public IEmbeddedObject[] EmbeddedObjects
            {
                get
                {
                    var embedded = Member(obj, "EmbeddedObjects") as IEnumerable;
                    var result = new List<IEmbeddedObject>();
                    if (embedded != null)
                        foreach (object item in embedded)
                            if (item is IEmbeddedObject embeddedObject)
                                result.Add(embeddedObject);
                    return result.ToArray();
                }
            }

            /// <summary>The object may be renamed (its CanRename member; without one: yes).</summary>
            public bool CanRename
            {
                get { return !(Member(obj, "CanRename") is bool b) || b; }
            }

            /// <summary>The name is allowed for the object (its CheckName method; without one: any name that is not empty).</summary>
            public bool CheckName(string stName)
            {
                MethodInfo method = obj.GetType().GetMethod("CheckName", BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(string) }, null);
                if (method != null && method.ReturnType == typeof(bool))
                    return (bool)method.Invoke(obj, new object[] { stName });
                return !string.IsNullOrEmpty(stName);
            }

            /// <summary>Whether the object may be added below the parent, null: at the top of the project (its
            /// AcceptsParentObject method; without one: yes).</summary>
            public bool AcceptsParentObject(IObject parentObject)
            {
                MethodInfo method = obj.GetType().GetMethod("AcceptsParentObject", BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(IObject) }, null);
                return method == null || method.ReturnType != typeof(bool) || (bool)method.Invoke(obj, new object[] { parentObject });
            }

            /// <summary>Whether the object may be added at the top of the project (its AcceptsTopLevel method; without one: its
            /// AcceptsParentObject(null)).</summary>
            public bool AcceptsTopLevel(int nProjectHandle)
            {
                MethodInfo method = obj.GetType().GetMethod("AcceptsTopLevel", BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(int) }, null);
                if (method != null && method.ReturnType == typeof(bool))
                    return (bool)method.Invoke(obj, new object[] { nProjectHandle });
                return obj.AcceptsParentObject(null);
            }

            /// <summary>Whether an object of the type may be added below the object (its AcceptsChildObject method; without one: yes).</summary>
            public bool AcceptsChildObject(Type childObjectType)
            {
                MethodInfo method = obj.GetType().GetMethod("AcceptsChildObject", BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(Type) }, null);
                return method == null || method.ReturnType != typeof(bool) || (bool)method.Invoke(obj, new object[] { childObjectType });
            }

            /// <summary>Whether the object may stand under the parent with these children (its CheckRelationships method:
            /// 0 = allowed; without one: allowed).</summary>
            public int CheckRelationships(IObject parentObject, IObject[] childObjects)
            {
                MethodInfo method = obj.GetType().GetMethod("CheckRelationships", BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(IObject), typeof(IObject[]) }, null);
                if (method != null && method.ReturnType == typeof(int))
                    return (int)method.Invoke(obj, new object[] { parentObject, childObjects });
                return 0;
            }
        }

        static object Member(object obj, string stName)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");
            return obj.GetType().GetProperty(stName, BindingFlags.Public | BindingFlags.Instance)?.GetValue(obj, null);
        }
    }
}
