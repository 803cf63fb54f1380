// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the state a PROFIBUS master reports of a slave).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>The state a DP master reports when a DTM connects through it (the numbers are this build's own; 0 is none of these).</summary>
    internal enum ProfibusMasterState : byte
    {
        /// <summary>The master answers; the slave is not (yet) on its live list.</summary>
        MASTERCONNECTEDONLY = 1,
        /// <summary>The slave answers on the bus (it is on the master's live list).</summary>
        DEVICEATLIFELIST = 2,
        /// <summary>The slave is in cyclic data exchange with the master.</summary>
        DEVICEINDATAEXCHANGE = 3
    }
}
