// Written for this build: the family namespace PelreLin.FenlaRex.WPFViews.Views, which using lines of 038 name but whose code was not
// shipped and no caller uses a type of; this internal marker is all it holds.
namespace PelreLin.FenlaRex.WPFViews.Views
{
    internal static class NamespaceMarker
    {
    }
}
