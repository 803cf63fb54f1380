// Stand-in of the host (IDE core) type InstanceFactory: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>
    /// Creates the types of the plug-in cache by guid, and holds the system instances (classes
    /// marked [SystemInterface], created once at start) by interface name.
    /// </summary>
    public class InstanceFactory
    {
        readonly PlugInCache _cache;
        readonly Dictionary<string, object> _systemInstances = new Dictionary<string, object>();
        readonly List<object> _systemInstanceList = new List<object>();

        internal InstanceFactory(PlugInCache cache)
        {
            _cache = cache;
        }

        /// <summary>Raised after each system instance is created.</summary>
        public event EventHandler SystemInstanceCreated;

        public object CreateInstance(Guid typeGuid)
        {
            Type type = _cache.GetPlugInType(typeGuid);
            if (type == null)
                throw new ArgumentException(string.Format("No plug-in type with guid {0} is loaded.", typeGuid.ToString("B")), "typeGuid");
            return CreateInstance(type);
        }

        public T CreateInstance<T>(Guid typeGuid)
        {
            object obj = CreateInstance(typeGuid);
            if (!(obj is T))
                throw new InvalidCastException(string.Format("Type {0} ({1}) does not implement {2}.", obj.GetType().FullName, typeGuid.ToString("B"), typeof(T).FullName));
            return (T)obj;
        }

        /// <summary>Creates the type of the guid in a version the constraint accepts (the stand-in loads one version of each
        /// plug-in); gives the name of the plug-in holding it.</summary>
        public T CreateInstance<T>(Guid typeGuid, VersionConstraint versionConstraint, out PlugInName plugInName)
        {
            T obj = CreateInstance<T>(typeGuid);
            Type type = _cache.GetPlugInType(typeGuid);
            PlugInInformation info = type == null ? null : _cache.GetPlugInOfType(type);
            plugInName = info == null ? null : info.Name;
            return obj;
        }

        /// <summary>As CreateInstance, but null where the type is missing or cannot be created.</summary>
        public T TryCreateInstance<T>(Guid typeGuid) where T : class
        {
            try
            {
                return CreateInstance(typeGuid) as T;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("TryCreateInstance " + typeGuid + ": " + ex.Message);
                return null;
            }
        }

        /// <summary>As TryCreateInstance; the stand-in loads one version of each type, so the constraint chooses nothing.</summary>
        public T TryCreateInstance<T>(Guid typeGuid, VersionConstraint versionConstraint) where T : class
        {
            return TryCreateInstance<T>(typeGuid);
        }

        /// <summary>As CreateInstance; the stand-in loads one version of each type, so the constraint chooses nothing.</summary>
        public T CreateInstance<T>(Guid typeGuid, VersionConstraint versionConstraint)
        {
            return CreateInstance<T>(typeGuid);
        }

        public Type GetPlugInType(Guid typeGuid)
        {
            return _cache.GetPlugInType(typeGuid);
        }

        internal static object CreateInstance(Type type)
        {
            object obj;
            try
            {
                obj = Activator.CreateInstance(type, true);
            }
            catch (System.Reflection.TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(obj, type);
            return obj;
        }

        public bool IsSystemInstanceAvailable(string stInterfaceName)
        {
            return TryGetSystemInstance(stInterfaceName) != null;
        }

        public bool IsSystemInstanceAvailable<T>()
        {
            return IsSystemInstanceAvailable(typeof(T).FullName);
        }

        public object GetSystemInstance(string stInterfaceName)
        {
            object obj = TryGetSystemInstance(stInterfaceName);
            if (obj == null)
                throw new InvalidOperationException(string.Format("No system instance of {0} is available.", stInterfaceName));
            return obj;
        }

        public T GetSystemInstance<T>()
        {
            return (T)GetSystemInstance(typeof(T).FullName);
        }

        public T TryGetSystemInstance<T>() where T : class
        {
            return TryGetSystemInstance(typeof(T).FullName) as T;
        }

        /// <summary>The system instance registered under the name, or else one that implements it; null if none.</summary>
        public object TryGetSystemInstance(string stInterfaceName)
        {
            lock (_systemInstances)
            {
                object obj;
                if (_systemInstances.TryGetValue(stInterfaceName, out obj))
                    return obj;
                return _systemInstanceList.FirstOrDefault(o => PlugInCache.Implements(o.GetType(), stInterfaceName));
            }
        }

        /// <summary>
        /// Creates every system instance that is not created yet, reports progress to the callback,
        /// then tells those that ask for it that all are available. A system instance that fails to
        /// be created is reported on the console and left out.
        /// </summary>
        internal void CreateSystemInstances(CreateSystemInstancesCallback callback)
        {
            var pending = _cache.AllTypes
                .Where(t => t.GetCustomAttributes(typeof(SystemInterfaceAttribute), false).Length > 0)
                .Where(t => { lock (_systemInstances) { return !_systemInstanceList.Any(o => o.GetType() == t); } })
                .OrderBy(t => t.Assembly == typeof(InstanceFactory).Assembly ? 0 : 1)
                .ToList();
            var created = new List<object>();
            for (int i = 0; i < pending.Count; i++)
            {
                Type type = pending[i];
                PlugInInformation info = _cache.GetPlugInOfType(type);
                callback?.Invoke(info?.Name, TypeGuidAttribute.FromType(type).Guid, i, pending.Count);
                object obj;
                try
                {
                    obj = Activator.CreateInstance(type, true);
                }
                catch (Exception ex)
                {
                    Exception inner = ex.InnerException ?? ex;
                    Console.Error.WriteLine("System instance {0} could not be created: {1}", type.FullName, inner.Message);
                    continue;
                }
                lock (_systemInstances)
                {
                    _systemInstanceList.Add(obj);
                    foreach (SystemInterfaceAttribute attr in type.GetCustomAttributes(typeof(SystemInterfaceAttribute), false))
                    {
                        if (!string.IsNullOrEmpty(attr.InterfaceName) && !_systemInstances.ContainsKey(attr.InterfaceName))
                            _systemInstances.Add(attr.InterfaceName, obj);
                    }
                }
                created.Add(obj);
                SystemInstanceCreated?.Invoke(obj, EventArgs.Empty);
            }
            foreach (object obj in created)
            {
                try
                {
                    PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(obj, obj.GetType());
                    (obj as ISystemInstanceRequiresInitialization)?.OnAllSystemInstancesAvailable();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("System instance {0} could not be initialized: {1}", obj.GetType().FullName, ex.Message);
                }
            }
        }
    }
}
