/*
 * Read-only record, built only through its internal constructor, for a placeholder whose effective
 * resolution is older than required. It holds the placeholder name, the version in use, the
 * required version, the matching library manager item and the guid of the manager object holding
 * it.
 */
namespace PELTELOR.ElreVia.LibManObject
{
  using System;
  using System.Diagnostics;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Utilities;

  [DebuggerDisplay("Placeholder: {PlaceholderName}, VersionInUse: {VersionInUse}, VersionRequired: {VersionRequired}")]
  class TooOldPlaceholderResolution : ITooOldPlaceholderResolution
  {
    internal TooOldPlaceholderResolution(string stPlaceholderName, System.Version versionInUse, System.Version versionRequired, ILibManItem lmi, Guid gdLibManObject)
    {
      PlaceholderName = stPlaceholderName;
      VersionInUse = versionInUse;
      VersionRequired = versionRequired;
      LibManItem = lmi;
      LibManObject = gdLibManObject;
    }

    public string PlaceholderName { get; private set; }
    public Version VersionInUse { get; private set; }
    public Version VersionRequired { get; private set; }
    public ILibManItem LibManItem { get; private set; }
    public Guid LibManObject { get; private set; }
  }
}
