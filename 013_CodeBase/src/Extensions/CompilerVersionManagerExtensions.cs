using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CodeBase.Extensions
{
  /// <summary>
  /// Package of extension methods for ICompilerVersionManager to ease its API usage
  /// </summary>
  public static class CompilerVersionManagerExtensions
  {
    #region Static methods

    #region Public methods

    /// <summary>
    /// Determines if defined PLC version greater or EQ then required version
    /// </summary>
    public static bool CompilerVersionGreaterEq(this ICompilerVersionManager compilerVersionMgr, String version)
    {
      Version aVersion;
      // Version.TryParse needs at least major and minor, e.g. "3.5"; anything else gives false.
      if (!Version.TryParse(version, out aVersion))
        return false;

      return CompilerVersionGreaterEq(compilerVersionMgr, aVersion);
    }

    /// <summary>
    /// Determines if defined PLC version greater or EQ then required version
    /// </summary>
    public static bool CompilerVersionGreaterEq(this ICompilerVersionManager compilerVersionMgr, Version version)
    {
      // Managers that do not implement ICompilerVersionManager6 always yield false.
      ICompilerVersionManager6 mgr = compilerVersionMgr as ICompilerVersionManager6;
      if (version == null || mgr == null)
        return false;

      // Missing build or revision parts are -1, which the cast turns into 65535, so "3.5" is
      // passed as 3.5.65535.65535.
      return mgr.CompilerVersionGreaterEq((ushort)version.Major, (ushort)version.Minor, (ushort)version.Build, (ushort)version.Revision);
    }

    #endregion

    #endregion
  }
}
