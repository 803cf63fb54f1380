/*
 * Keeps a list of resettable lazy values, either added directly or created here from a factory,
 * and resets all of them in one pass.
 */
using System;
using System.Collections.Generic;

namespace CodeDependency
{
    public class LazyResettableManager
    {
        private List<ILazyResettable> lazies = new List<ILazyResettable>();

        public void Add(ILazyResettable lazy)
        {
            NetExtensions.Contracts.RequireArgNotNull(lazy, nameof(lazy));

            // Duplicates are not checked, so a lazy added twice is reset twice on each ResetValues
            // call.
            lazies.Add(lazy);
        }

        public LazyResettable<TValue> Create<TValue>(Func<TValue> valueFactory)
        {
            NetExtensions.Contracts.RequireArgNotNull(valueFactory, nameof(valueFactory));

            var newLazy = new LazyResettable<TValue>(valueFactory);
            Add(newLazy);

            return newLazy;
        }

        public LazyResettable<TValue> Create<TValue>() where TValue : new()
        {
            // The parameterless constructor runs again on the first read after each reset.
            return Create(() => new TValue());
        }

        public void ResetValues()
        {
            foreach (var lazy in lazies)
            {
                lazy.Reset();
            }
        }
    }
}
