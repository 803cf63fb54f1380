using System;
using CodeBase.DeviceBinding;

namespace CodeBase.Verifiers
{
    /// <summary>
    /// This Attribute will inform wheter the class is a point.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PointAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PointAttribute"/> class.
        /// Fill the PositionId informing wheter the class is a point.
        /// </summary>
        /// <param name="positionId">The position id.</param>
        public PointAttribute(long positionId)
        {
            // Offsets stay null with this constructor, marking a point that is not a variable
            // mapping.
            PositionId = positionId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PointAttribute"/> class.
        /// Fill the PositionId, VariableNameOffSet and SizeOffset informing wheter the class is a variable point.
        /// </summary>
        /// <param name="positionId">The position id.</param>
        /// <param name="variableNameOffset">The position of variable name in the binding.</param>
        /// <param name="sizeOffset">The position of variable size in the binding.</param>
        public PointAttribute(long positionId, short variableNameOffset, short sizeOffset)
        {
            PositionId = positionId;
            VariableNameOffset = variableNameOffset;
            SizeOffset = sizeOffset;
        }

        /// <summary>
        /// Gets a value that represents the location in the source file in the binding's variable name, if the binding is a variable mapping.
        /// </summary>
        public long PositionId { get; private set; }

        /// <summary>
        /// Gets a value that represents the variable name location in the source file within the binding, if the binding is a variable mapping.
        /// </summary>
        public short? VariableNameOffset { get; private set; }

        /// <summary>
        /// Gets a value that represents the variable size location in the source file within the binding, if the binding is a variable mapping.
        /// </summary>
        public short? SizeOffset { get; private set; }
    }
}
