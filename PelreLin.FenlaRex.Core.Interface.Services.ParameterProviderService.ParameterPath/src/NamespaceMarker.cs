// Written for this build: the family namespace PelreLin.FenlaRex.Core.Interface.Services.ParameterProviderService.ParameterPath, which using lines of 046 name but whose code was not
// shipped and no caller uses a type of; this internal marker is all it holds.
namespace PelreLin.FenlaRex.Core.Interface.Services.ParameterProviderService.ParameterPath
{
    internal static class NamespaceMarker
    {
    }
}
