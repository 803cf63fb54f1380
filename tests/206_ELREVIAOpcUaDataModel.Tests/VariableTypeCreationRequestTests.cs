using ELREVIA.OpcUaDataModel.Domain.IecObjectCreation;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using Xunit;

namespace ELREVIA.OpcUaDataModel.Tests
{
    public class VariableTypeCreationRequestTests
    {
        [Fact]
        public void RequestsForTheSameTypeAreOneWhateverTheArrayRank()
        {
            var oneDimension = new VariableTypeCreationRequest("ns.Motor", "Speed", "REAL", new OpcDimensionality(1));
            var twoDimensions = new VariableTypeCreationRequest("ns.Motor", "Speed", "REAL", new OpcDimensionality(2));
            var scalar = new VariableTypeCreationRequest("ns.Motor", "Speed", "REAL", new OpcDimensionality(-1));
            var noDimensionality = new VariableTypeCreationRequest("ns.Motor", "Speed", "REAL", null);

            Assert.Equal(oneDimension, twoDimensions);
            Assert.Equal(oneDimension.GetHashCode(), twoDimensions.GetHashCode());
            Assert.NotEqual(oneDimension, scalar);
            Assert.Equal(scalar, noDimensionality);
        }
    }
}
