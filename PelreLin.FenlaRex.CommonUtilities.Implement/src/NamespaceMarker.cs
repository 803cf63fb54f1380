// Written for this build: the family namespace PelreLin.FenlaRex.CommonUtilities.Implement, which using lines of 038 name but whose code was not
// shipped and no caller uses a type of; this internal marker is all it holds.
namespace PelreLin.FenlaRex.CommonUtilities.Implement
{
    internal static class NamespaceMarker
    {
    }
}
