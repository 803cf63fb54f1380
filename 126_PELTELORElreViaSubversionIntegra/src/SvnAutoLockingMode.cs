namespace PELTELOR.ElreVia.SubversionIntegration
{
  /// <summary>This enumeration corresponds to the global, project and compile options</summary>
  public enum SvnAutoLockingMode
  {
    /// <summary>If part of a permanent working copy, locking is done automatically (according to the repositories autolock value).</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    Default = 0,

    /// <summary>Locking is always done.</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    Always = 1,

    /// <summary>Locking is done when creating a persistent project.</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    Smart = 2,

    /// <summary>Locking is disabled</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    Never = 3,
  }
}
