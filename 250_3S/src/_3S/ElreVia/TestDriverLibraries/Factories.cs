using _3S.ElreVia.Core.Components;
using _3S.ElreVia.LibManEditor;
using _3S.ElreVia.LibManEditor.LibrarySelector;
using _3S.ElreVia.TestManager.Factories;

namespace _3S.ElreVia.TestDriverLibraries
{
  /// <summary>
  /// Some helpers for simplifying test commands implementation
  /// </summary>
  internal static class Factories
  {
    #region component factories

    /// <summary>
    /// Created on first use; the static ConfigurationEntryDescriptions arrays of the step classes
    /// call it during their type initialization.
    /// </summary>
    private static _3S.ElreVia.TestManager.Factories.ITestConfigurationFactory _configEntryFactory;
    /// <summary>
    /// Get the ITestConfigurationFactory component instance.
    /// </summary>
    public static _3S.ElreVia.TestManager.Factories.ITestConfigurationFactory ConfigEntry
    {
      get
      {
        if (_configEntryFactory == null)
        {
          _configEntryFactory = ComponentManager.Singleton.CreateInstance<_3S.ElreVia.TestManager.Factories.ITestConfigurationFactory>(Guids.TestConfigurationFactory);
        }

        return _configEntryFactory;
      }
    }
    #endregion
  }
}
