// Missing class of this part (its other files are not in the folder), written for this build with only the members
// that VariableTypeCreationRequest uses.
namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel
{
    /// <summary>
    /// The dimensionality of an OPC UA value, given by its value rank: -1 scalar, -2 any, -3 scalar or one
    /// dimension, 0 one or more dimensions, n > 0 exactly n dimensions.
    /// </summary>
    public sealed class OpcDimensionality
    {
        public OpcDimensionality(int valueRank)
        {
            ValueRank = valueRank;
        }

        public int ValueRank { get; }

        /// <summary>True when the value has one or more dimensions.</summary>
        public bool IsArray => ValueRank >= 0;
    }
}
