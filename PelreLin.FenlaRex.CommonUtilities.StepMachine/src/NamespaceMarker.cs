// Written for this build: the namespace PelreLin.FenlaRex.CommonUtilities.StepMachine, which using lines of 060 name but whose code was not shipped and no caller uses a type of; this internal marker is all it holds.
namespace PelreLin.FenlaRex.CommonUtilities.StepMachine
{
    internal static class NamespaceMarker
    {
    }
}
