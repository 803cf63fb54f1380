// Stand-in of the host (IDE core) type AnyInstanceProvider: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>The provider the component model injects for InjectAnyInstance: a new instance of the loaded type with the guid.</summary>
    internal class AnyInstanceProvider<T> : IAnyInstanceProvider<T>
    {
        public T TryCreate(Guid typeGuid)
        {
            Type type = ComponentModel.Singleton.FindType(typeof(T), typeGuid, true);
            return type == null || !typeof(T).IsAssignableFrom(type) ? default(T) : (T)ComponentModel.Singleton.CreateNew(type);
        }

        public T Create(Guid typeGuid)
        {
            T instance = TryCreate(typeGuid);
            if (instance == null)
                throw new ArgumentException("No loaded type " + typeGuid.ToString("B") + " of " + typeof(T).FullName, "typeGuid");
            return instance;
        }
    }
}
