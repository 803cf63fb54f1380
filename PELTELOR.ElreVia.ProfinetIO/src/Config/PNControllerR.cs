// Written for this build: the PROFINET IO plug-in's redundant controller of a configuration (system redundancy): the controller's
// object under the redundant station name, with the interfaces of its second station.
namespace PELTELOR.ElreVia.ProfinetIO
{
    internal class PNControllerR : PNDevice
    {
        readonly PNIOConfig _config;

        internal PNControllerR(PNIOConfig config)
        {
            _config = config;
            guid = config.guid;
            deviceName = config.deviceName;
            exclude = config.exclude;
            projectHandle = config.projectHandle;
            deviceID = config.deviceID;
            pdevs = config.pdevsR;
            IsIRT = config.IsIRT;
        }

        public override string StationName
        {
            get { return _config.masterConfig.StationNameR; }
        }
    }
}
