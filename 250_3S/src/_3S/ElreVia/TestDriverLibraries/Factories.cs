/*
 * Lazily creates one test configuration factory component through the component manager and keeps
 * it in a static field. The static ConfigurationEntryDescriptions arrays of the install and
 * uninstall actions read it when those classes initialize.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManEditor.LibrarySelector;
using PELTELOR.ElreVia.TestManager.Factories;

namespace PELTELOR.ElreVia.TestDriverLibraries
{
  /// <summary>
  /// Some helpers for simplifying test commands implementation
  /// </summary>
  internal static class Factories
  {
    #region component factories

    private static PELTELOR.ElreVia.TestManager.Factories.ITestConfigurationFactory _configEntryFactory;
    /// <summary>
    /// Get the ITestConfigurationFactory component instance.
    /// </summary>
    public static PELTELOR.ElreVia.TestManager.Factories.ITestConfigurationFactory ConfigEntry
    {
      get
      {
        // A null field means no instance has been created yet. The first read creates it, and
        // every later read returns that same cached instance.
        if (_configEntryFactory == null)
        {
          _configEntryFactory = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.TestManager.Factories.ITestConfigurationFactory>(Guids.TestConfigurationFactory);
        }

        return _configEntryFactory;
      }
    }
    #endregion
  }
}
