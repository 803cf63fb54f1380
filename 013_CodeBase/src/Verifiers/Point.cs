using System;

namespace CodeBase.Verifiers
{
    /// <summary>
    /// A subclass Point designed to register a point.
    /// </summary>
    public class Point
    {
        /// <summary>
        /// Inicializes a new instance of the <see cref="Point"/> class.
        /// </summary>
        /// <param name="bindingType">The type of Binding, all types are within this Assembly.</param>
        /// <param name="variableName">The name of the variable.</param>
        /// <param name="size">The size of the variable.</param>
        /// <param name="index">The array index of the variable.</param>
        public Point(Type bindingType, string variableName, int size, int? index)
        {
            // Points are matched by BindingType together with Index in PointsVerifier, so these
            // two identify a point within one object.
            BindingType = bindingType;
            VariableName = variableName;
            Size = size;
            // A null Index is a valid key too; two null-index points of the same binding type
            // replace each other.
            Index = index;
        }

        /// <summary>
        /// Gets the binding type of a point, all types are within the same Assembly.
        /// </summary>
        public Type BindingType { get; private set; }

        /// <summary>
        /// Gets the variable name of a point.
        /// </summary>
        public string VariableName { get; private set; }

        /// <summary>
        /// Gets the size of a point.
        /// </summary>
        public int Size { get; private set; }

        /// <summary>
        /// Gets the array index of a point.
        /// </summary>
        public int? Index { get; private set; }
    }
}
