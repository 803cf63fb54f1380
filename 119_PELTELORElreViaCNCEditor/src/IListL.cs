/*
 * Describes an enumerable list that can be walked as its first element (Head) and the remaining
 * list (Tail).
 */
namespace PELTELOR.ElreVia.CNCEditor {
    using System.Collections.Generic;

    /// <summary>
    /// List interface
    /// </summary>
    public interface IListL<T> : IEnumerable<T> {
        bool Empty { get; }

        T Head { get; }
        IListL<T> Tail { get; }
    }

}
