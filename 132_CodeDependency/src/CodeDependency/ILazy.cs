/*
 * Declares two views of a lazily created value: one for resetting it and one for typed reading.
 */
using System;

namespace CodeDependency
{
    public interface ILazyResettable
    {
        Type ValueType { get; }

        bool IsValueCreated { get; }

        void Reset();
    }

    public interface ILazy<TValue>
    {
        Type ValueType { get; }

        bool IsValueCreated { get; }

        TValue Value { get; }
    }
}
