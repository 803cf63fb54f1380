// Written for this build: the namespace MotionManager.ViewModel.SoftMotionAxisConfigurator_Moved.DataModels, which using lines of part 065 name; this internal marker is all it
// holds until a caller needs a type of it (compiled into 065).
namespace MotionManager.ViewModel.SoftMotionAxisConfigurator_Moved.DataModels
{
    internal static class NamespaceMarker
    {
    }
}
