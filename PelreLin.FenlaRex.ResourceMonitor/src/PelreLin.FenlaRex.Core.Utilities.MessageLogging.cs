// Written for this build: the namespace PelreLin.FenlaRex.Core.Utilities.MessageLogging, which using lines of part 062 name; this internal marker is
// all it holds until a caller needs a type of it (compiled into 062).
namespace PelreLin.FenlaRex.Core.Utilities.MessageLogging
{
    internal static class NamespaceMarker
    {
    }
}
