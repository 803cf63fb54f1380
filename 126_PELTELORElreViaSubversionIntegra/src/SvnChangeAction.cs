namespace PELTELOR.ElreVia.SubversionIntegration
{
  /// <summary>
  /// Each value is the one-letter action code, so a char casts directly to a member. For example,
  /// 'M' gives Modify.
  /// </summary>
  public enum SvnChangeAction
  {
    [Core.Components.ReleasedEnumMemberAttribute]
    None = '\0', // for responses from the ProjectInfo V1 interface
    /// <summary>Added file</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    Add = 'A',
    /// <summary>Deleted file</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    Delete = 'D',
    /// <summary>Modified file</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    Modify = 'M',
    /// <summary>Replaced file</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    Replace = 'R',
  }
}
