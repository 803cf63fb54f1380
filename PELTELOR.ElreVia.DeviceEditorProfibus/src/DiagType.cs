// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the kinds of diagnosis parameters of a DP slave).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>The kind of a diagnosis parameter of a DP slave.</summary>
    internal enum DiagType
    {
        /// <summary>A diagnosis value of several parts (the slave's diagnosis).</summary>
        MultiValue,
        /// <summary>A command that acknowledges the diagnosis.</summary>
        Command
    }
}
