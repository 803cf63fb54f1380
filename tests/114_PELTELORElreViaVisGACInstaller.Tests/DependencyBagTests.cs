using System;
using System.Drawing;
using System.Reflection;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace PELTELOR.ElreVia.VisGACInstaller.Tests
{
    /// <summary>The one command of this folder's plug-ins; the part's provider creates it.</summary>
    [TypeGuid("{5C0E7A93-2B1D-4F6E-8A47-D39B1E60C2F5}")]
    public class TestCommand : ICommand
    {
        public Guid Category => Guid.Empty;
        public string Name => "Test";
        public string Description => Name;
        public string ToolTipText => Name;
        public Icon SmallIcon => null;
        public Icon LargeIcon => null;
        public string[] BatchCommand => new[] { "test" };
        public string[] CreateBatchArguments() => new string[0];
        public void ExecuteBatch(string[] arguments) { }
        public void AddedToUI() { }
        public void RemovedFromUI() { }
    }

    public class DependencyBagTests
    {
        [Fact]
        public void CreateFactory_CreatesANewCommandOfTheLoadedPlugIns_EachCall()
        {
            MethodInfo create = Assembly.Load("114_PELTELORElreViaVisGACInstaller")
                .GetType("PELTELOR.ElreVia.VisGACInstaller.APEnvironment").GetMethod("CreateFactory");

            object first = create.Invoke(null, null);
            object second = create.Invoke(null, null);

            Assert.IsType<TestCommand>(first);
            Assert.IsType<TestCommand>(second);
            Assert.NotSame(first, second);
        }
    }
}
