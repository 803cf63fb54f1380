using System;

using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
  /// <summary>
  /// Everything that is known about an object name or variable name (=IEC identifier).
  /// </summary>
  [ConditionalActivateMessages ("AP.Safety")]
  internal class XIdentifier
  {
    /// <summary>
    /// Placeholder for the object name.
    /// </summary>
    private const string ST_WILDCARD = "$";

    /// <summary>
    /// The string entry as given, possibly containing the wildcard.
    /// </summary>
    private string _stUnexpanded;

    /// <summary>
    /// _stUnexpanded with $ expanded to the object name.
    /// There is no translation to upper or lower case in this member.
    /// In ST, ASCII letters have an upper and a lower case the user
    /// can switch in selfdefined ways.
    /// </summary>
    private string _stVisibleName;

    /// <summary>
    /// _stVisibleName converted to lower case for IEC matching.
    /// </summary>
    private string _stToLower;

    /// <summary>
    /// In ST the identifiers can be switched to be significant only up to a count of a configurably chosen
    /// character length. If this nSignificantCharacters configuration is active don't match on complete name
    /// but only on the first part limited by nSignificantCharacters.
    /// </summary>
    private string _stSignificantToLower;

    /// <summary>
    /// The string entry before the wildcard is expanded.
    /// </summary>
    internal string Unexpanded
    {
      get { return _stUnexpanded; }
    }

    /// <summary>
    /// _stVisibleName as shown in user display.
    /// In case of ST names in different cases refer to the same object.
    /// </summary>
    internal string VisibleName
    {
      get { return _stVisibleName; }
    }

    /// <summary>
    /// For association in the map objName --> objProvider.
    /// </summary>
    internal string IecMatchKey
    {
      get { return _stToLower; }
    }

    /// <summary>
    /// Match existing names against new identifier.
    /// </summary>
    internal bool IsMatchingIec (XIdentifier ident)
    {
      return this._stToLower == ident._stToLower;
    }

    /// <summary>
    /// Match existing names against new identifier.
    /// </summary>
    internal bool IsMatchingIec (string stAny)
    {
      // Invariant lower-casing matches the key built in the constructor, so the result does not
      // depend on the current culture.
      var stAnyLow = stAny.ToLowerInvariant ();
      return this._stToLower == stAnyLow;
    }

    /// <summary>
    /// Match bare names by IEC rules.
    /// </summary>
    internal static bool IsMatchingIec (string stName1, string stName2)
    {
      // This compares without building an XIdentifier, so a "$" in either name is compared
      // literally and is not expanded.
      return String.Equals (stName1, stName2, StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// For association in the map objName --> objProvider if significantchars &lt; max;
    /// </summary>
    internal string SignificanceMatchKey
    {
      get { return _stSignificantToLower; }
    }

    /// <summary>
    /// Match existing names against new identifier ignoring insignificant endings.
    /// </summary>
    internal bool IsMatchingSignificant (XIdentifier ident)
    {
      return this._stSignificantToLower == ident._stSignificantToLower;
    }

    /// <summary>
    /// Match existing names against new identifier ignoring insignificant endings.
    /// </summary>
    internal bool IsMatchingSignificant (string stAny, int nSignificantCharacters)
    {
      // The truncation and the lower-casing must follow the constructor's rule exactly, or the key
      // built here never equals the stored significance key.
      if (nSignificantCharacters > 0 && stAny.Length > nSignificantCharacters) {
        stAny = stAny.Remove (nSignificantCharacters);
      } else {
        ; // Exact comparison of complete names
      }
      var stAnyLow = stAny.ToLowerInvariant ();
      return this._stSignificantToLower == stAnyLow;
    }

    internal XIdentifier (string stStringEntry, string stObjectName, int nSignificantCharacters)
    {
      this._stUnexpanded = stStringEntry;
      // Every occurrence of the wildcard is replaced, so with object name "Motor" the entry
      // "$_Out" becomes "Motor_Out"; an entry without "$" is kept as it is.
      this._stVisibleName = this._stUnexpanded.Replace (ST_WILDCARD, stObjectName);

      this._stToLower = this._stVisibleName.ToLowerInvariant ();
      // Zero or a negative count means no limit. With a limit of 4, "MotorSpeed" gets the
      // significance key "moto", while names of 4 characters or fewer reuse the full lower-case
      // key.
      if (nSignificantCharacters <= 0 || this._stVisibleName.Length <= nSignificantCharacters) {
        this._stSignificantToLower = this._stToLower;
      } else {
        this._stSignificantToLower = this._stVisibleName.Remove (nSignificantCharacters).ToLowerInvariant ();
      }
    }
  }
}
