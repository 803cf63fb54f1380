/*
 * Declares the arguments a selection verification hook receives: the action, what the user wants
 * to select and deselect, what was selected before the change, and what hooks want to select or
 * deselect. Each request carries a requiring object and a reason, which can be read back per
 * object, and ChangeCount reports a single count.
 */
using System.Collections.Generic;
namespace PELTELOR.ElreVia.SubversionIntegration
{
  [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
  public interface ISvnSelectionVerificationArgs
  {
    SvnSelectionVerificationAction Action { get; }
    void RequestSelection(ISvnObjectId obj, ISvnObjectId requiringObject, string stReason); // <-- adds objekt to UserWantsToSelect
    void RequestDeselection(ISvnObjectId obj, ISvnObjectId requiringObject, string stReason); // <-- adds objekt to UserWantsToDeSelect
    ICollection<ISvnObjectId> UserWantsToSelect { get; }
    ICollection<ISvnObjectId> UserWantsToDeSelect { get; }
    ICollection<ISvnObjectId> SelectedBeforeUserChange { get; }
    ICollection<ISvnObjectId> HooksWantToSelect { get; }
    ICollection<ISvnObjectId> HooksWantToDeselect { get; }
    ISvnObjectId GetRequiringObjectForSelection(ISvnObjectId selection);
    ISvnObjectId GetRequiringObjectForDeSelection(ISvnObjectId selection);
    string GetReasonForSelection(ISvnObjectId selection);
    string GetReasonForDeSelection(ISvnObjectId selection);
    int ChangeCount { get; }
  }
}
