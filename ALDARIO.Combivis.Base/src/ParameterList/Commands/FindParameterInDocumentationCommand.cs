// Written for this build (family code, from its callers in 091's parameter-list editor): the guid of the "find parameter in documentation" standard command the editor serves.
using System;

namespace ALDARIO.Combivis.Base.ParameterList.Commands.FindInDocumentation
{
    public static class FindParameterInDocumentationCommand
    {
        public static readonly Guid GUID = new Guid("{3C1E7B52-94A0-4D6F-8B2E-5A7D9C0E1F63}");
    }
}
