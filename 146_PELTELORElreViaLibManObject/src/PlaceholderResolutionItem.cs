/*
 * Identifies a placeholder to resolve for a library manager item in a given project and object,
 * with a filter set carried along.
 */
namespace PELTELOR.ElreVia.LibManObject
{
  using System;
  using System.Collections.Generic;

  internal class PlaceholderResolutionItem
  {
    private Guid _objectGuid;


    internal PlaceholderResolutionItem(int projectHandle, Guid objectGuid, ILibManItem lmi, HashSet<string> filter)
    {
      this.Handle = projectHandle;
      this._objectGuid = objectGuid;
      this.Item = lmi;
      this.Filter = filter;
    }


    internal int Handle { get; }
    internal Guid ObjectGuid { get { return this._objectGuid; } }
    internal ILibManItem Item { get; }
    internal HashSet<string> Filter { get; }


    public override bool Equals(object obj)
    {
      PlaceholderResolutionItem item = obj as PlaceholderResolutionItem;
      // Equality uses handle, object GUID and item name only; Filter is ignored, and Item and its
      // Name must be non-null or this and GetHashCode throw.
      return item != null && (item.Handle == this.Handle && item.ObjectGuid == this._objectGuid && item.Item.Name == this.Item.Name);
    }


    public override int GetHashCode()
    {
      return this.Handle.GetHashCode() ^ this._objectGuid.GetHashCode() ^ this.Item.Name.GetHashCode();
    }
  }
}
