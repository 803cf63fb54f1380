using ALDARIO.Combivis.ParameterModel;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace ALDARIO.Combivis.ParameterModel.Tests
{
    /// <summary>The parameter-model helper of this test, under the guid the factory asks for.</summary>
    [TypeGuid("{D376D1D7-AE66-4075-9B65-8ED4A267C6CC}")]
    public class TestParameterModelHelper : IParameterModelHelper
    {
    }

    public class ParameterModelHelperFactoryTests
    {
        [Fact]
        public void CreatesANewHelperFromTheComponentManagerOnEachCall()
        {
            IParameterModelHelper first = ParameterModelHelperFactory.CreateParameterModelHelper();

            Assert.IsType<TestParameterModelHelper>(first);
            Assert.NotSame(first, ParameterModelHelperFactory.CreateParameterModelHelper());
        }
    }
}
