// Written for this build: the namespace PelreLin.FenlaRex.Trace.ViewModel, which a using line of part 068 names (its view model
// is declared in PelreLin.FenlaRex.Trace.View); this internal marker is all it holds (compiled into 068).
namespace PelreLin.FenlaRex.Trace.ViewModel
{
    internal static class NamespaceMarker
    {
    }
}
