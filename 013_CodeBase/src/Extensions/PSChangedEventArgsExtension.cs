using CodeObject;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using NetExtensions;

namespace CodeBase.Extensions
{
  /// <summary>
  /// Extensions for PSChangedEventArgs
  /// </summary>
  public static class PSChangedEventArgsExtension
  {
    #region Static methods

    /// <summary>
    /// Get all stubs affected by this event.
    /// </summary>
    ///<remarks>Not resulting stubs for MetaObjects which are deleted by this API call.</remarks>
    public static IEnumerable<IMetaObjectStub> GetStubs(this PSChangedEventArgs args)
    {
      Contracts.RequireArgNotNull(args, "args");
      // Distinct runs on the object refs before stubbing, so several changes to one node give one
      // stub. Refs that no longer exist are skipped, so deleted objects give none. All of this is
      // evaluated lazily on enumeration.
      return (from change in args.Changes
             let parent =  change.AffectedNode
             let objRef = ObjectRef.ToObjectRef(parent)
             where objRef.Exists()
             select objRef).Distinct().Select(Stubber.ToStub);
    }

    #endregion
  }
}
