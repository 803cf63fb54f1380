/*
 * Gives the test actions access to four helper components and two data access factories. Each
 * property creates its component through ComponentManager on its first read and caches it in a
 * static field, so every later read returns the same instance. The two Create methods cache
 * nothing and return a new instance on every call. The install and uninstall actions rely mainly
 * on Configuration, both to read their parameters and to validate them.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverLibraries
{
  /// <summary>
  /// Some helpers for simplifying test commands implementation
  /// </summary>
  internal static class Helpers
  {
    /// <summary>
    /// Each of these fields stays null until its property is read for the first time. After that it
    /// holds the shared instance.
    /// </summary>
    private static PELTELOR.ElreVia.TestManager.IArgumentsHelper _argumentsHelper;
    private static PELTELOR.ElreVia.TestManager.ITestConfigurationHelper _configHelper;
    private static PELTELOR.ElreVia.TestManager.ITestExecutionHelper _executionHelper;
    private static PELTELOR.ElreVia.TestManager.ISaveGuiToConfigHelper _saveGuiHelper;

    /// <summary>
    /// Creates a new data access instance on every call and binds it to the given action before
    /// returning it, so the caller gets an instance already tied to that action.
    /// </summary>
    public static ITestDataAccess CreateTestDataAccess(ITestAction action)
    {
      ITestDataAccess busAccess = ComponentManager.Singleton.CreateInstance<ITestDataAccess>(Guids.TestDataAccess);
      busAccess.TestAction = action;
      return busAccess;
    }

    /// <summary>
    /// Unlike the properties below, nothing is cached here, so each call yields a separate
    /// instance.
    /// </summary>
    public static IMultipartDataAccess CreateMultiPartDataAccess()
    {
      return ComponentManager.Singleton.CreateInstance<IMultipartDataAccess>(Guids.MultiPartDataAccess);
    }


    #region components

    /// <summary>
    /// Get the ArgumentHelper component instance.
    /// </summary>
    public static PELTELOR.ElreVia.TestManager.IArgumentsHelper Arguments
    {
      get
      {
        if (_argumentsHelper == null)
        { _argumentsHelper = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.TestManager.IArgumentsHelper>(Guids.ArgumentsHelper); }

        return _argumentsHelper;
      }
    }

    /// <summary>
    /// Get the TestConfigurationHelper component instance.
    /// </summary>
    public static PELTELOR.ElreVia.TestManager.ITestConfigurationHelper Configuration
    {
      get
      {
        // The install and uninstall actions read their parameters through this instance. Their
        // validators cast the same instance to ITestConfigurationHelper2.
        if (_configHelper == null)
        {
          _configHelper = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.TestManager.ITestConfigurationHelper>(Guids.TestConfigurationHelper);
        }

        return _configHelper;
      }
    }

    /// <summary>
    /// Get the ExecutionHelper component instance.
    /// </summary>
    public static PELTELOR.ElreVia.TestManager.ITestExecutionHelper Execution
    {
      get
      {
        if (_executionHelper == null)
        { _executionHelper = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.TestManager.ITestExecutionHelper>(Guids.ExecutionHelper); }
        return _executionHelper;
      }
    }

    /// <summary>
    /// Get the SaveGuiHelper component instance.
    /// </summary>
    public static PELTELOR.ElreVia.TestManager.ISaveGuiToConfigHelper SaveGuiHelper
    {
      get
      {
        if (_saveGuiHelper == null)
        { _saveGuiHelper = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.TestManager.ISaveGuiToConfigHelper>(Guids.SaveGuiToConfigHelper); }
        return _saveGuiHelper;
      }
    }
    #endregion
  }
}
