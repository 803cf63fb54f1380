/*
 * Gives a display filter one object's status, object info and action, with a settable name, image,
 * hidden flag and description.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.SubversionIntegration
{
  [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
  public interface ISvnStatusControlFilterArgs
  {
    ISvnStatusInfo Status { get; }
    ISvnObjectInfo ObjectInfo { get; }
    SvnSelectionVerificationAction Action { get; }

    string Name { get; set; }
    Image Image { get; set; }
    bool Hidden { get; set; }
    string Description { get; set; }
  }
}
