using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PELTELOR.ElreVia.TestTableObject
{
    /// <summary>
    /// Implementers keep the table's object registry in step when a subtree is attached or
    /// detached.
    /// </summary>
    public interface IHasChildren
    {
        /// <summary>
        /// Rekursive Adds a Subtree of object-elements under all childrens of the new child.
        /// </summary>
        /// <param name="table">The TestTable-Object.</param>
        void AddChildren(TestTableObject table);
        /// <summary>
        /// Rekursive Removes a Subtree of object-elements under all childrens of the new child.
        /// </summary>
        /// <param name="table">The TestTable-Object.</param>
        void RemoveChildren(TestTableObject table);
    }
}
