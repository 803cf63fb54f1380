/*
 * Leaf node of the comparison tree that wraps one value together with delegates for its display
 * text, its equality test and writing it back into a modifiable object.
 */
namespace PelreLin.FenlaRex.AxisGroup.AxisGroupComparer
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;

    /// <summary>
    /// Generic simple value node
    /// </summary>
    /// <typeparam name="T">Root Dia object (e.g. data point)</typeparam>
    /// <typeparam name="V">Type of the simple value</typeparam>
    internal class DiffNodeValue<T, V> : IDiffGenericNode, IDiffGenericNodeWithSimpleValue
        where T : class
    {
        private readonly V _value;
        private readonly Func<V, string> _toStr;
        private readonly IEqualityComparer<V> _eq;
        /// <summary>
        /// Called by AssignValue to store a value into the root object of type T.
        /// </summary>
        private readonly Action<T, V> _assignValue;

        public DiffNodeValue(V value, Func<V, string> toStr, IEqualityComparer<V> eq, Action<T, V> assignValue)
        {
            _value = value;
            _toStr = toStr;
            _eq = eq;
            _assignValue = assignValue;
        }

        public IList<IDiffGenericNode> ChildNodes
        {
            // Returns a new empty array on every call, so the node never has children.
            get { return new IDiffGenericNode[] { }; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public object Value
        {
            get { return VValue; }
        }

        public V VValue
        {
            get { return _value; }
        }

        /// <summary>
        /// Both casts are unchecked. An object that is not a T, or a value that is not a V, makes
        /// them throw before the delegate runs.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            var ts = (T)modifiableObject;
            _assignValue(ts, (V)value);
        }

        public bool EqualsFlat(IDiffGenericNode other)
        {
            // Nodes of another generic instantiation are unequal even if their values would
            // compare equal.
            var o = other as DiffNodeValue<T, V>;
            return o != null && _eq.Equals(VValue, o.VValue);
        }

        public string GetString()
        {
            return _toStr(VValue);
        }
    }
}
