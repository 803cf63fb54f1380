/*
 * Plain settable container that pairs a required library with the guids referencing it; both
 * properties start null and are stored exactly as assigned.
 */
namespace PELTELOR.ElreVia.LibManObject
{
  using System;
  using System.Collections.Generic;
  using PELTELOR.ElreVia.Core.Components;

  [TypeGuid("{22222222-fb6a-427c-bda3-ec96a6af0362}")]
  public class RequiredLibraryWithReferences : IRequiredLibraryWithReferences
  {

    public RequiredLibraryWithReferences()
    {
    }

    public IRequiredLibrary RequiredLibrary
    {
      get;
      set;
    }

    public IEnumerable<Guid> References
    {
      get;
      set;
    }
  }
}
