// Stand-in of the host (IDE core) type SingleInstanceProvider: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>
    /// The provider the component model injects for InjectSingleInstance and
    /// InjectSpecificInstance. The type is looked up at first use, so a missing implementation
    /// shows only when the value is asked for.
    /// </summary>
    internal class SingleInstanceProvider<T> : ISingleInstanceProvider<T>, ISharedSingleInstanceProvider<T>
    {
        readonly Guid? _typeGuid;
        readonly bool _bOptional;

        public SingleInstanceProvider(Guid? typeGuid, bool bOptional)
        {
            _typeGuid = typeGuid;
            _bOptional = bOptional;
        }

        public T Create()
        {
            Type type = ComponentModel.Singleton.FindType(typeof(T), _typeGuid, _bOptional);
            return type == null ? default(T) : (T)ComponentModel.Singleton.CreateNew(type);
        }

        /// <summary>The guid it was given, else the guid of the type it finds; Guid.Empty when none is loaded.</summary>
        public Guid TypeGuid
        {
            get
            {
                if (_typeGuid.HasValue)
                    return _typeGuid.Value;
                Type type = ComponentModel.Singleton.FindType(typeof(T), null, true);
                Components.TypeGuidAttribute attribute = type == null ? null : Components.TypeGuidAttribute.FromType(type);
                return attribute == null ? Guid.Empty : attribute.Guid;
            }
        }

        public T Value
        {
            get
            {
                if (_typeGuid == null)
                {
                    object systemInstance = Components.ComponentManager.Singleton.InstanceFactory.TryGetSystemInstance(typeof(T).FullName);
                    if (systemInstance is T)
                        return (T)systemInstance;
                }
                Type type = ComponentModel.Singleton.FindType(typeof(T), _typeGuid, _bOptional);
                return type == null ? default(T) : (T)ComponentModel.Singleton.GetShared(type);
            }
        }
    }
}
