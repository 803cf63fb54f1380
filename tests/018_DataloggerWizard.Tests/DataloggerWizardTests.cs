using DataloggerWizard;
using NextoSet;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using Xunit;

namespace DataloggerWizard.Tests
{
    public class DataloggerWizardTests
    {
        [Fact]
        public void WizardDependenciesAreTheHostsInstances()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);

            var bag = new DependencyBag();

            Assert.IsType<NextoSetRepository>(bag.NextoSetRepo.Value);
            Assert.Same(ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>(), bag.LanguageModelMgrProvider.Value);
            Assert.NotNull(bag.ObjectManagerProvider.Value);
        }
    }
}
