// Missing vendor code (PelreLin.FenlaRex.CommonUtilities), written for part 040: a filter that tells whether a version matches.
namespace PelreLin.FenlaRex.CommonUtilities
{
  /// <summary>
  /// A rule that accepts or refuses a version given as text.
  /// </summary>
  public interface IVersionFilter
  {
    /// <summary>
    /// True when the version satisfies the filter.
    /// </summary>
    bool Match(string version);
  }
}
