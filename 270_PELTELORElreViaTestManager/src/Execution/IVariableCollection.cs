/*
 * A named variable store that supports add, set, read, test and remove by name, exposed as the
 * global variables of execution contexts.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    [ReleasedInterface]
    public interface IVariableCollection
    {
        void Add(string stName, object state);
        bool Contains(string stName);
        object Get(string stName);
        void Remove(string stName);
        void Set(string stName, object value);
    }
}
