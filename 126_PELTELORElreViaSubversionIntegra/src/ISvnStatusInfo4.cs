namespace PELTELOR.ElreVia.SubversionIntegration
{
  /// <summary>
  /// Lists ISvnStatusInfo and ISvnStatusInfo2 again although ISvnStatusInfo3 may already bring them
  /// in; adds move, file-external and item-type data.
  /// </summary>
  [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
  public interface ISvnStatusInfo4 : ISvnStatusInfo, ISvnStatusInfo2, ISvnStatusInfo3, PELTELOR.ElreVia.Core.Objects.IHasItemType
  {
    string MovedFrom { get; }
    string MovedTo { get; }
    bool IsFileExternal { get; }
    SvnDepth Depth { get; } // the server will use the full depth; the client only the max of depth and local depth!!
    long FileLength { get; }
  }
}
