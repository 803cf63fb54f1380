// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (a fault found in a J1939 configuration).
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors
{
    public interface IJ1939Error
    {
        string Text { get; }

        Severity Severity { get; }

        /// <summary>Where in the editor the fault is (see <see cref="MessagePositionHelper"/>).</summary>
        long Position { get; }
    }
}
