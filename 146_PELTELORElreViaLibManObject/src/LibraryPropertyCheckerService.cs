/*
 * Validates a library title or company and yields every rule it breaks: a parenthesis or comma,
 * and a leading or trailing space. Ok comes only when neither applies, so one string can yield two
 * results. These characters delimit display names of the form "title, version (company)" used
 * elsewhere.
 */
namespace PELTELOR.ElreVia.LibManObject
{
  using System;
  using System.Collections.Generic;
  using PELTELOR.ElreVia.Core.Components;

  [TypeGuid("bbbbbbbb-8689-48f0-94e0-ddc175a8b82d")]
  public class LibraryPropertyCheckerService : ILibraryPropertyCheckerService
  {
    public IEnumerable<ELibraryPropertyCheckResult> CheckCompany(string stCompany)
    {
      return GeneralCheck(stCompany);
    }

    public IEnumerable<ELibraryPropertyCheckResult> CheckTitle(string stTitle)
    {
      return GeneralCheck(stTitle);
    }

    private IEnumerable<ELibraryPropertyCheckResult> GeneralCheck(string stItem)
    {
      bool bError = false;
      if (stItem.IndexOfAny(new char[] { '(', ')', ',' }) >= 0)
      {
        bError = true;
        yield return ELibraryPropertyCheckResult.ForbiddenCharacter;
      }

      if (stItem.EndsWith(" ") || stItem.StartsWith(" "))
      {
        bError = true;
        yield return ELibraryPropertyCheckResult.LeadingOrClosingSpaceCharacter;
      }

      if (!bError)
      {
        yield return ELibraryPropertyCheckResult.Ok;
      }
    }
  }
}
