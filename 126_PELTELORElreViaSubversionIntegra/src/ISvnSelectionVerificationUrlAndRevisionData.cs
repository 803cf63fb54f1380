/*
 * Declares lookups of the repository URL and of the revision for a given object id.
 */
namespace PELTELOR.ElreVia.SubversionIntegration
{
  [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
  public interface ISvnSelectionVerificationUrlAndRevisionData
  {
    System.Uri GetUrlFor(ISvnObjectId id);
    ISvnRevision GetRevisionFor(ISvnObjectId id);
  }
}
