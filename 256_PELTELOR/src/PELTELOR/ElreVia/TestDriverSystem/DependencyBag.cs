/*
 * Holds the engine and the test execution helper as shared providers that the component model
 * fills in when the bag is constructed; the helper is chosen by the fixed identifier in its
 * attribute.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDriverSystem
{
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so both provider properties are set before
            // any caller can read them.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }


        public void InjectionComplete()
        {
        }


        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }
        [InjectSpecificInstance("{DA4C9DA1-2AEA-4677-9C8F-8697C36744B8}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestExecutionHelper2> TestExecutionHelperProvider { get; private set; }
    }
}
