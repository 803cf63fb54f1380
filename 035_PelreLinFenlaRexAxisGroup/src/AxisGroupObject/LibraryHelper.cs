/*
 * Checks whether a function block signature is, or inherits from, a given function block of a
 * given library. BaseFBs walks from the signature itself up through its base signatures. ExtendsFB
 * returns true as soon as one of them is a function block with the wanted name, library title and
 * vendor, each compared case-insensitively.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupObject
{
  internal static class LibraryHelper
  {
    public static bool ExtendsFB(ISignature2 sigature, string stLibTitle, string stLibVendor, string stFBName)
    {
      return Fun.Exists<ISignature2>(BaseFBs(sigature), s => IsFB(s, stLibTitle, stLibVendor, stFBName));
    }

    private static bool LibraryEquals(string stLibPath, string stLibTitle, string stLibVendor)
    {
      string stLibTitle2;
      string stLibVersion;
      string stLibCompany;
      // The library version is not compared. A display name that cannot be parsed never matches.
      return ((ILibraryLoader3)APEnvironment.LibraryLoader).ParseDisplayName(stLibPath, out stLibTitle2, out stLibVersion, out stLibCompany)
        && stLibTitle.Equals(stLibTitle2, StringComparison.InvariantCultureIgnoreCase)
        && stLibVendor.Equals(stLibCompany, StringComparison.InvariantCultureIgnoreCase);
    }

    private static IEnumerable<ISignature2> BaseFBs(ISignature2 sig)
    {
      // The signature itself comes first, and the walk ends when GetBaseSignature returns null.
      for (ISignature2 s=sig; s!=null; s=APEnvironment.LanguageModelMgr.GetBaseSignature(s))
        yield return s;
    }

    private static bool IsFB(ISignature2 signature, string stLibTitle, string stLibVendor, string stFBName)
    {
      // POU type and name are checked before the library path, so the display name is parsed only
      // for likely candidates.
      return signature.POUType==Operator.FunctionBlock 
        && signature.OrgName.Equals(stFBName, StringComparison.InvariantCultureIgnoreCase)
        && LibraryEquals(signature.LibraryPath, stLibTitle, stLibVendor);
    }

  }
}
