using ALDARIO.ToolBox.Interfaces;
using ALDARIO.ToolBox.Interfaces.DataAccess;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace ALDARIO.ToolBox.Interfaces.Tests
{
    /// <summary>The toolbox plug-in's data access of this test, under the guid the helper asks for.</summary>
    [TypeGuid("{C1B6392F-5BDD-43B5-944F-13AD094F9BAB}")]
    public class TestToolBoxDataAccess : IToolBoxPluginDataAccess
    {
    }

    public class ToolBoxInterfacesHelperTests
    {
        [Fact]
        public void FindsAndCreatesTheToolBoxDataAccessOnce()
        {
            Assert.True(ToolBoxInterfacesHelper.ToolBoxPluginAvailable);
            IToolBoxPluginDataAccess access = ToolBoxInterfacesHelper.DataAccess;
            Assert.IsType<TestToolBoxDataAccess>(access);
            Assert.Same(access, ToolBoxInterfacesHelper.DataAccess);
        }
    }
}
