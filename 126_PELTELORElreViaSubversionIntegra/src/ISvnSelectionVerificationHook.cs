/*
 * Declares the obsolete SVN-specific hook whose single method receives the selection verification
 * arguments, through which it reads and requests selection changes.
 */
using System;
namespace PELTELOR.ElreVia.SubversionIntegration
{
  [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
  [Obsolete("This hook is specific to the SVN plugin and may be phased out in a future version. You should implement the RCS neutral interface IRcsSelectionVerificationHook (in the RevisionControlSystemHooks) instead.")]
  public interface ISvnSelectionVerificationHook
  {
    void VerifySelection(ISvnSelectionVerificationArgs args);
  }
}
