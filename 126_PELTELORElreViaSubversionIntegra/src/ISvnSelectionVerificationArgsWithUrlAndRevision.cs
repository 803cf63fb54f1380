/*
 * Extends the verification arguments with per-object URL and revision lookups, and adds a
 * RequestSelection overload that also carries a URL and a revision.
 */
namespace PELTELOR.ElreVia.SubversionIntegration
{
  [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
  public interface ISvnSelectionVerificationArgsWithUrlAndRevision :
    ISvnSelectionVerificationArgs,
    ISvnSelectionVerificationUrlAndRevisionData
  {
    void RequestSelection(ISvnObjectId obj, ISvnObjectId requiringObject, string stReason, System.Uri url, ISvnRevision revision);
  }
}
