using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;

namespace TestManager.Tests
{
    public class TestManagerContractTests
    {
        /// <summary>
        /// As the test manager does: every plug-in type implementing the runner contract is found and created,
        /// and each verb it offers is described by its configuration entries; a verb it lacks is refused.
        /// </summary>
        [Fact]
        public void RunnersAreFoundByTheContractAndDescribeTheirVerbs()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            ITestRunner2[] runners = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestRunner2).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestRunner2>(g)).ToArray();

            ITestRunner2 fileIO = runners.Single(r => r.Name == "TestManager.FileIO");
            Assert.All(fileIO.Verbs, verb => Assert.NotEmpty(fileIO.GetConfigEntries(verb)));
            var ex = Assert.Throws<UnknownTestExecutorVerbException>(() =>
                fileIO.Execute(new TestAction("step", fileIO.Name, "Format"), new TestCaseArguments(), new TestCaseArguments(), null));
            Assert.Equal("Format", ex.UnknownVerb);
        }
    }
}
