// Written for this build: the family namespace PelreLin.FenlaRex.CommonUtilities.IO, which using lines of 047 name but whose code was not
// shipped and no caller uses a type of; this internal marker is all it holds.
namespace PelreLin.FenlaRex.CommonUtilities.IO
{
    internal static class NamespaceMarker
    {
    }
}
