/*
 * Records why a library in a project could not be used, mapping the exception type to an
 * EUnavailableReason and keeping its message.
 */
namespace PELTELOR.ElreVia.LibManObject
{
  using System;

  internal class UnavailableLibrary
  {
    private Guid _objectGuid;


    /// <summary>
    /// ex must be non-null since its Message is read; DisplayName stays empty unless ex is a
    /// ManagedLibraryNotInstalledException.
    /// </summary>
    public UnavailableLibrary(string stLibrary, Exception ex, int nProjectHandle, Guid objectGuid, long nItemId)
    {
      Library = stLibrary;
      this.Reason = ex.Message;
      this.EUnavailableReason = UnavailableLibrary.DeriveReasonFromException(ex);
      ProjectHandle = nProjectHandle;
      _objectGuid = objectGuid;
      this.ItemId = nItemId;

      ManagedLibraryNotInstalledException ex1 = ex as ManagedLibraryNotInstalledException;
      if (ex1 != null)
      {
        this.DisplayName = ex1.Library;
      }
    }


    /// <summary>
    /// Tests run in order and the first matching type wins; any other exception, including a plain
    /// Exception, yields Undefined.
    /// </summary>
    internal static EUnavailableReason DeriveReasonFromException(Exception ex)
    {
      if (ex is ManagedLibraryNotInstalledException)
      {
        return EUnavailableReason.NotInstalled;
      }
      if (ex is ManagedLibraryIncompletelyLoadedException)
      {
        return EUnavailableReason.Incomplete;
      }
      if (ex is PlaceholderLibraryNotResolvedException)
      {
        return EUnavailableReason.PlaceholderNotResolved;
      }
      return EUnavailableReason.Undefined;
    }


    public string Library { get; }
    public string Reason { get; }
    internal EUnavailableReason EUnavailableReason { get; }
    public string DisplayName { get; } = String.Empty;
    public int ProjectHandle { get; }
    public Guid ObjectGuid { get { return this._objectGuid; } }
    public long ItemId { get; }


    public override bool Equals(object obj)
    {
      UnavailableLibrary that = obj as UnavailableLibrary;
      if (that == null)
      {
        return false;
      }
      // Identity is project handle, object GUID and item id; Library, Reason and DisplayName are
      // ignored, so two entries for the same item with different reasons compare equal.
      return this.ProjectHandle == that.ProjectHandle &&
        this._objectGuid == that.ObjectGuid &&
        this.ItemId == that.ItemId;
    }


    public override int GetHashCode()
    {
      return
        this.ProjectHandle.GetHashCode() ^
        this._objectGuid.GetHashCode() ^
        this.ItemId.GetHashCode();
    }
  }
}
