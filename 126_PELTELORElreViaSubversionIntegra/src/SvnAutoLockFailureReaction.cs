namespace PELTELOR.ElreVia.SubversionIntegration
{
  /// <summary>Actions that ElreVia can take to resolve a problem with fixing a permanent working copy</summary>
  public enum SvnAutoLockFailureReaction
  {
    /// <summary>Ignoring the failure</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    None = 0,

    /// <summary>Updating whole Project</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    UpdateWholeProject = 1,

    /// <summary>Updating each changed object</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    UpdateAffectedObjects = 2,

    /// <summary>Enables offline mode</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    ActivateOfflineMode = 3,

    /// <summary>Turning off project locking and continuing processing (possibly overwriting other users' work).</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    DisableProjectLocking = 4,

    /// <summary>Turning off global locking and continuing processing (possibly overwriting other users' work).</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    DisableGlobalLocking = 5,

    /// <summary>Taking the lock (and chnaging the file) even if somebody else is currently using it.</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    StealLock = 6,

    /// <summary>Aborting the whole import</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    Ignore = 7,
  }
}
