/*
 * Hands out resettable lazy values registered with one shared manager, so ResetDependencies clears
 * every value registered here at once and each is rebuilt on its next read. Injectable types go
 * through Create, whose factory constructs the object and then injects its dependencies; other
 * types go through CreateLazyValue, which rejects injectable types so they cannot skip injection.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using System;

namespace CodeDependency
{
    public static class DependencyManager
    {
        private static readonly LazyResettableManager LazyMgr = new LazyResettableManager();

        public static LazyResettable<TInjectable> Create<TInjectable>() where TInjectable : IDependencyInjectable, new()
        {
            return LazyMgr.Create(Initialize<TInjectable>);
        }

        public static void AddLazy(ILazyResettable lazy)
        {
            LazyMgr.Add(lazy);
        }

        public static LazyResettable<TValue> CreateLazyValue<TValue>(Func<TValue> valueFactory)
        {
            ValidateLazyValue<TValue>();

            return LazyMgr.Create(valueFactory);
        }

        public static LazyResettable<TValue> CreateLazyValue<TValue>() where TValue : new()
        {
            ValidateLazyValue<TValue>();

            return LazyMgr.Create<TValue>();
        }

        internal static void ResetDependencies()
        {
            LazyMgr.ResetValues();
        }

        private static void ValidateLazyValue<TValue>()
        {
            // IsAssignableFrom also matches classes that implement the interface directly or
            // through a base class, so any such type throws here.
            if (typeof(IDependencyInjectable).IsAssignableFrom(typeof(TValue)))
            {
                throw new NotSupportedException("No supports class that implement IDependencyInjectable. Use the method Create.");
            }
        }

        private static TInjectable Initialize<TInjectable>() where TInjectable : IDependencyInjectable, new()
        {
            var injectable = new TInjectable();

            DependencyInjector.InjectDependencies(injectable);

            return injectable;
        }
    }
}
