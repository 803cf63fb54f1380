// Written for this build: the namespace ParamBackupRestore.Properties, which using lines of 060 name but whose code was not shipped and no caller uses a type of; this internal marker is all it holds.
namespace ParamBackupRestore.Properties
{
    internal static class NamespaceMarker
    {
    }
}
