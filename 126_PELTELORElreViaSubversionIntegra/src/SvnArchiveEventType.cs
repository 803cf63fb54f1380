namespace PELTELOR.ElreVia.SubversionIntegration
{
  /// <summary>
  /// Members start at 1, so the default value 0 matches no member.
  /// </summary>
  public enum SvnArchiveEventType
  {
    /// <summary>No error caused by repository data</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    DataSkipped = 1,
    /// <summary>There was incorrect repository data, corrected data is used</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    Warning = 2,
    /// <summary>Error while reading repository, archive is corrupt</summary>
    [Core.Components.ReleasedEnumMemberAttribute]
    Error = 3,
  }
}
