// Missing vendor code (CodeObject), written for this build with only the members that 013's POU and device-attribute helpers
// use; not the vendor's own library.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeObject
{
    /// <summary>Argument checks on object stubs.</summary>
    public static class StubContracts
    {
        /// <summary>Throws when the stub is null (<see cref="ArgumentNullException"/>) or is no <typeparamref name="T"/> (<see cref="ArgumentException"/>).</summary>
        public static void RequireStubNotNullAndOfType<T>(this IMetaObjectStub stub, string argumentName)
        {
            if (stub == null)
                throw new ArgumentNullException(argumentName);
            if (stub.ObjectType == null || !typeof(T).IsAssignableFrom(stub.ObjectType))
                throw new ArgumentException("The object \"" + stub.Name + "\" is no " + typeof(T).Name + ".", argumentName);
        }
    }
}
