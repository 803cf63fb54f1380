namespace PELTELOR.ElreVia.SubversionIntegration
{
  /// <summary>Errors that can occur when an object gets archived</summary>
  public enum SvnArchiveErrorReaction
  {
    /// <summary>ignore the error and load anyway</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    None = 0,

    /// <summary>Disable this project (leave it open)</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    Disconnect,
    
    /// <summary>rad from last wc version of file (or abort when not existing)</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    RevertToLastSaved,
    
    /// <summary>close project (object will not be loaded)</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    CloseProject,
    
    /// <summary>disable subcersion functionality for this project (but leave the project open)</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    DisableSvn,
    
    /// <summary>Ignore the error and go (continue trying to load object)</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    Ignore,
    
    /// <summary>Do not extend the current Exception stack</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    Abort,
  }
}
