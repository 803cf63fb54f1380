/*
 * Gives scripting code static access to an engine, a test manager message factory and scripting
 * report helpers, all obtained from one lazily built DependencyBag whose constructor asks the
 * component model to fill its attributed provider properties.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Factories;
using System;

namespace PELTELOR.ElreVia.TestDriverScripting
{
  internal static class APEnvironment
  {
    public static IEngine9 Engine
    {
      get
      {
        // Reads the provider's Value on each access instead of keeping the engine in a field.
        return s_bag.Value.EngineProvider.Value;
      }
    }

    public static IScriptingReportHelper CreateScriptingReportHelper()
    {
      // Calls Create on each use, unlike the two properties, which read a provider's Value.
      return s_bag.Value.ScriptingReportHelperProvider.Create();
    }

    public static ITestManagerMessageFactory TestManagerMessageFactory
    {
      get
      {
        return s_bag.Value.TestManagerMessageFactoryProvider.Value;
      }
    }

    /// <summary>
    /// The default Lazy mode builds the bag only once, on first use, even with concurrent callers.
    /// </summary>
    private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
  }

  internal class DependencyBag : IDependencyInjectable
  {
    public DependencyBag()
    {
      PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
    }

    #region IDependencyInjectable Members

    public void InjectionComplete()
    {
    }

    #endregion

    #region Imported Services/Dependencies

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

    [InjectSpecificInstance("{AB9890F3-EAF2-43AC-80F0-0D865D51B3FE}")]
    public ISingleInstanceProvider<IScriptingReportHelper> ScriptingReportHelperProvider { get; private set; }

    [InjectSpecificInstance("{821FF4B7-18A7-467E-B7CC-D8498ACE9A64}", Shared = true)]
    public ISharedSingleInstanceProvider<ITestManagerMessageFactory> TestManagerMessageFactoryProvider { get; private set; }

    #endregion
  }
}
