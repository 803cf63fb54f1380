/*
 * Keeps named objects, and every call gives a name together with a Scope to add, test for, read or
 * remove an entry.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    [ReleasedInterface]
    public interface IScopeObjects
    {
        void Add(string stName, object state, Scope scope);
        bool Contains(string stName, Scope scope);
        object Get(string stName, Scope scope);
        void Remove(string stName, Scope scope);
    }
}
