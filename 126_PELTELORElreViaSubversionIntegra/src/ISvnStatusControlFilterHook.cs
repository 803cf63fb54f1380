using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
  /// <summary>
  /// Obsolete in favour of the neutral display filter hook. The hook changes Name, Image, Hidden or
  /// Description on the args it receives.
  /// </summary>
  [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
  [Obsolete("This hook is specific to the SVN plugin and may be phased out in a future version. You should implement the RCS neutral interface IRcsStatusDisplayFilterHook (in the RevisionControlSystemHooks) instead.")]
  public interface ISvnStatusControlFilterHook
  {
    /// <summary>Allow changes to the state display of objects in the "Status Control"</summary>
    /// <param name="args">Additional information/callbacks for the visual state</param>
    void CustomizeStatusDisplay(ISvnStatusControlFilterArgs args);
  }
}
