/*
 * A node extending IPSNode with an array of object properties and a lookup of a single property by
 * GUID.
 */
using PELTELOR.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.SubversionIntegration
{
  [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
  public interface ISvnVirtualPSNode : PELTELOR.ElreVia.Core.Objects.IPSNode
  {
    IObjectProperty[] ObjectProperties { get; }
    IObjectProperty GetProperty(System.Guid guid);
  }
}
