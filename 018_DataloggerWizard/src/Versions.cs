/*
 * Defines version strings as compile-time constants, with Current pointing at V371, the last one
 * listed.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using NextoSet;
using System.Resources;


internal static class Versions
  {
    public const string V360 = "3.60.300.00";
    public const string V361 = "3.61.300.00";
    public const string V362 = "3.62.300.00";
    public const string V363 = "3.63.300.00";
    public const string V370 = "3.70.300.00";
    public const string V371 = "3.71.300.00";

    /// <summary>
    /// Being const, this value is copied into calling code at compile time.
    /// </summary>
    public const string Current = V371;

  }
