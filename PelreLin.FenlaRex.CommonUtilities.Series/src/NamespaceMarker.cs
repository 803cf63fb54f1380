// Written for this build: the family namespace PelreLin.FenlaRex.CommonUtilities.Series, which using lines of 047 name but whose code was not
// shipped and no caller uses a type of; this internal marker is all it holds.
namespace PelreLin.FenlaRex.CommonUtilities.Series
{
    internal static class NamespaceMarker
    {
    }
}
