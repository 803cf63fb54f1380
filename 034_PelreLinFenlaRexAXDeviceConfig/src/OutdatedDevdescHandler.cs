/*
 * Decides whether to warn about an outdated device description by comparing only the major and
 * minor parts of the online and project versions.
 */
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.OnlineCommands;
using System;

#nullable disable
namespace PelreLin.FenlaRex.AXDeviceConfig
{
  [TypeGuid("{B7422954-9D86-4EE7-854D-3A95FC70D787}")]
  internal class OutdatedDevdescHandler : IOutdatedDevdescHandler
  {
    public PromptResult HandleOutdatedDevdesc(
      string stMessage,
      IDeviceIdentification identProject,
      IDeviceIdentification identOnline)
    {
      Version version1 = new Version(identOnline.Version);
      Version version2 = new Version(version1.Major, version1.Minor);
      Version version3 = new Version(identProject.Version);
      Version version = new Version(version3.Major, version3.Minor);
      // Build and revision are dropped. For example, online 3.5.12 against project 3.5.1 returns
      // OK with no prompt, while 3.6.0 against 3.5.9 asks the user. new Version throws on a string
      // without a valid major.minor form.
      if (!(version2 > version))
        return PromptResult.OK;
      return APEnvironment.MessageService.Prompt(stMessage, PromptChoice.OKCancel, PromptResult.Cancel, "PromptOutdatedDevdesc");
    }
  }
}
