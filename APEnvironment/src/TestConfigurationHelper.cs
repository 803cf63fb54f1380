// Missing code of part 267 (namespace APEnvironment, named by a using line of src/Common.cs), written for this build
// with only the members its callers use: the host's test configuration helper, reached as the other test drivers
// reach it (injected by its type guid), behind the static calls Common.cs makes.
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System;

namespace APEnvironment
{
    internal static class TestConfigurationHelper
    {
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        private static ITestConfigurationHelper2 Helper => s_bag.Value.TestConfigurationHelperProvider.Value;

        public static string GetStringParameterValue(ITestAction action, string stParam, bool bCheckForEmpty)
            => Helper.GetStringParameterValue(action, stParam, bCheckForEmpty);

        public static string GetStringParameterValue(ITestAction action, string stParam, bool bCheckForEmpty, ITestCaseInputArguments inputArgs)
            => Helper.GetStringParameterValue(action, stParam, bCheckForEmpty, inputArgs);

        public static string GetOptionalStringParameterValue(ITestAction action, string stParam)
            => Helper.GetOptionalStringParameterValue(action, stParam);

        public static string GetOptionalStringParameterValue(ITestAction action, string stParam, ITestCaseInputArguments inputArgs)
            => Helper.GetOptionalStringParameterValue(action, stParam, inputArgs);

        public static int GetIntParameterValue(ITestAction action, string stParam, bool bNonNegative, ITestCaseInputArguments inputArgs)
            => Helper.GetIntParameterValue(action, stParam, bNonNegative, inputArgs);

        private class DependencyBag : IDependencyInjectable
        {
            [InjectSpecificInstance("{511672DD-6AA8-40A5-8A81-E642DB9D1523}", Shared = true)]
            public ISharedSingleInstanceProvider<ITestConfigurationHelper2> TestConfigurationHelperProvider { get; private set; }

            public DependencyBag()
            {
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            public void InjectionComplete()
            {
            }
        }
    }
}
