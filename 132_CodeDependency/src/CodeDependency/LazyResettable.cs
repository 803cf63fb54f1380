/*
 * Caches a factory's result on the first read of Value and returns that result until Reset clears
 * it; the next read then calls the factory again.
 */
using System;

namespace CodeDependency
{
    public class LazyResettable<TValue> : ILazy<TValue>, ILazyResettable
    {
        private readonly Func<TValue> valueFactory;
        private TValue value;

        public Type ValueType { get; } = typeof(TValue);

        public LazyResettable(Func<TValue> valueFactory)
        {
            NetExtensions.Contracts.RequireArgNotNull(valueFactory, nameof(valueFactory));

            this.valueFactory = valueFactory;
        }

        public bool IsValueCreated { get; private set; }

        public TValue Value
        {
            get
            {
                if (!IsValueCreated)
                {
                    // The flag is set before the factory runs, so if the factory throws, later
                    // reads return the default value rather than calling the factory again.
                    IsValueCreated = true;
                    value = valueFactory();
                }

                return value;
            }
        }

        public void Reset()
        {
            this.IsValueCreated = false;
            this.value = default(TValue);
        }
    }
}
