// Stand-in of the host (IDE core) type ComponentModel: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>
    /// Dependency injection: fills the properties marked InjectSingleInstance,
    /// InjectSpecificInstance or InjectMultipleInstances with providers of the plug-in types.
    /// </summary>
    public class ComponentModel
    {
        static readonly ComponentModel s_singleton = new ComponentModel();
        readonly Dictionary<Type, object> _shared = new Dictionary<Type, object>();

        public static ComponentModel Singleton
        {
            get { return s_singleton; }
        }

        /// <summary>
        /// Injects the marked properties of <paramref name="target"/> (declared on
        /// <paramref name="type"/> and its base classes), then calls InjectionComplete when the
        /// target is an <see cref="IDependencyInjectable"/>.
        /// </summary>
        public void InjectDependencies(object target, Type type)
        {
            if (target == null)
                throw new ArgumentNullException("target");
            for (Type t = type ?? target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (PropertyInfo property in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object provider = CreateProvider(property);
                    if (provider == null)
                        continue;
                    MethodInfo setter = property.GetSetMethod(true);
                    if (setter == null)
                        throw new InvalidOperationException(string.Format("Property {0}.{1} is marked for injection but has no setter.", t.FullName, property.Name));
                    setter.Invoke(target, new[] { provider });
                }
            }
            (target as IDependencyInjectable)?.InjectionComplete();
        }

        static object CreateProvider(PropertyInfo property)
        {
            if (property.IsDefined(typeof(InjectFrameFormAttribute), true))
                return new StandIn.FrameFormProxy();
            if (property.IsDefined(typeof(InjectAnyTypeInformationAttribute), true))
                return new AnyTypeInformation();
            if (property.IsDefined(typeof(InjectActiveProfileAttribute), true))
                return new ActiveProfileInformation();
            InjectSpecificTypeInformationAttribute specificType = (InjectSpecificTypeInformationAttribute)Attribute.GetCustomAttribute(property, typeof(InjectSpecificTypeInformationAttribute), true);
            if (specificType != null)
                return new SpecificTypeInformation(specificType.TypeGuid);
            Type propertyType = property.PropertyType;
            if (!propertyType.IsGenericType)
                return null;
            Type itf = propertyType.GetGenericArguments()[0];
            foreach (object attr in property.GetCustomAttributes(true))
            {
                if (attr is InjectSingleInstanceAttribute single)
                    return Activator.CreateInstance(typeof(SingleInstanceProvider<>).MakeGenericType(itf), new object[] { null, single.Optional });
                if (attr is InjectSpecificInstanceAttribute specific)
                    return Activator.CreateInstance(typeof(SingleInstanceProvider<>).MakeGenericType(itf), new object[] { (Guid?)specific.TypeGuid, specific.Optional });
                if (attr is InjectMultipleInstancesAttribute)
                    return Activator.CreateInstance(typeof(MultipleInstancesProvider<>).MakeGenericType(itf));
                if (attr is InjectAnyInstanceAttribute)
                    return Activator.CreateInstance(typeof(AnyInstanceProvider<>).MakeGenericType(itf));
            }
            return null;
        }

        /// <summary>
        /// The type with the guid, or else a loaded type implementing the interface: of several, the first plain one (it
        /// implements no interface derived from it but its numbered versions: IGVLObject4, not IPersistentGVLObject), else
        /// the first.
        /// </summary>
        internal Type FindType(Type itf, Guid? typeGuid, bool bOptional)
        {
            ComponentManager.Singleton.EnsurePlugInCache();
            PlugInCache cache = ComponentManager.Singleton.PlugInCache;
            char[] digits = "0123456789".ToCharArray();
            Type[] types = typeGuid.HasValue ? null : cache.GetTypes(itf.FullName).Select(cache.GetPlugInType).Where(t => t != null).ToArray();
            Type type = typeGuid.HasValue
                ? cache.GetPlugInType(typeGuid.Value)
                : types.FirstOrDefault(t => t.GetInterfaces().All(i => !itf.IsAssignableFrom(i)
                    || (i.Namespace == itf.Namespace && i.Name.TrimEnd(digits) == itf.Name.TrimEnd(digits)))) ?? types.FirstOrDefault();
            if (type == null && !bOptional)
                throw new InvalidOperationException(typeGuid.HasValue
                    ? string.Format("No plug-in type with guid {0} is loaded.", typeGuid.Value.ToString("B"))
                    : string.Format("No loaded plug-in type implements {0}.", itf.FullName));
            return type;
        }

        internal object CreateNew(Type type)
        {
            return InstanceFactory.CreateInstance(type);
        }

        /// <summary>
        /// One instance per type, created at first use. When creating it asks for the shared instance of its own type
        /// again, the instance kept is the one finished first.
        /// </summary>
        internal object GetShared(Type type)
        {
            lock (_shared)
            {
                object obj;
                if (!_shared.TryGetValue(type, out obj))
                {
                    obj = CreateNew(type);
                    object created;
                    if (_shared.TryGetValue(type, out created))
                        obj = created;
                    else
                        _shared.Add(type, obj);
                }
                return obj;
            }
        }
    }
}
