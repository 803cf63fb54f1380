// Stand-in of the host (IDE core) type ArchivableExtensions: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// Members of the host's IArchivable that the stand-in's interface leaves out (parts and tests implement it): the
    /// values an archivable object stores are those of its members marked [DefaultSerialization], by their stored
    /// names (the member's name when the attribute gives none), in declaration order.
    /// </summary>
    public static class ArchivableExtensions
    {
        const BindingFlags MEMBERS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        extension(IArchivable archivable)
        {
            /// <summary>Lets the object prepare its values for storing (its BeforeSerialize method, when it has one).</summary>
            public void BeforeSerialize()
            {
                if (archivable is GenericObject genericObject)
                {
                    genericObject.BeforeSerialize(null);
                    return;
                }
                MethodInfo method = archivable.GetType().GetMethod("BeforeSerialize", MEMBERS, null, Type.EmptyTypes, null);
                method?.Invoke(archivable, null);
            }

            public string[] SerializableValueNames
            {
                get { return StoredMembers(archivable.GetType()).Select(m => m.Key).ToArray(); }
            }

            /// <summary>The stored value of that name; ArgumentException when the object stores none of the name.</summary>
            public object GetSerializableValue(string stValueName)
            {
                foreach (KeyValuePair<string, MemberInfo> member in StoredMembers(archivable.GetType()))
                {
                    if (member.Key != stValueName)
                        continue;
                    return member.Value is FieldInfo field ? field.GetValue(archivable) : ((PropertyInfo)member.Value).GetValue(archivable, null);
                }
                throw new ArgumentException(string.Format("{0} stores no value '{1}'.", archivable.GetType().FullName, stValueName), "stValueName");
            }
        }

        static IEnumerable<KeyValuePair<string, MemberInfo>> StoredMembers(Type type)
        {
            foreach (MemberInfo member in type.GetMembers(MEMBERS).OrderBy(m => m.MetadataToken))
            {
                if (!(member is PropertyInfo) && !(member is FieldInfo))
                    continue;
                var attr = (DefaultSerializationAttribute)Attribute.GetCustomAttribute(member, typeof(DefaultSerializationAttribute));
                if (attr != null)
                    yield return new KeyValuePair<string, MemberInfo>(attr.Name ?? member.Name, member);
            }
        }
    }
}
