// Written for this build: the redundancy state a controller reports (218's own type; values are this build's own numbering).
namespace PELTELOR.ElreVia.Redundancy
{
    public enum RedundancyState : short
    {
        Startup = 0,
        StartSync = 1,
        Standalone = 2,
        Synchro = 3,
        Active = 4,
        Passive = 5,
        SimulationActive = 6,
        SimulationPassive = 7,
        BootupError = 8,
        StartSyncError = 9,
        CycleError = 10,
        SynchroErr = 11,
        ErrorNoLicense = 12,
        RedundancyComponentNotFound = 13,
        RsNotConfigured = 14,
        NotAvailable = 15,
        Unknown = 16,
        // Names the event listener uses for the same states.
        ActiveStandalone = SimulationActive,
        PassiveStandalone = SimulationPassive,
        BootupErr = BootupError,
        CycleErr = CycleError,
        LicenseError = ErrorNoLicense,
    }
}
