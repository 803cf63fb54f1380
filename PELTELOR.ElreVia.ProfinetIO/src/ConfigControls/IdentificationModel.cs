// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (the identification of a
// controller or device as its IP parameter control edits it).
namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    internal class IdentificationModel
    {
        byte[] _ipAddress = new byte[4];
        byte[] _subnetMask = new byte[4];
        byte[] _defaultGateway = new byte[4];

        public byte[] IPAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value ?? new byte[4]; }
        }

        public byte[] SubnetMask
        {
            get { return _subnetMask; }
            set { _subnetMask = value ?? new byte[4]; }
        }

        public byte[] DefaultGateway
        {
            get { return _defaultGateway; }
            set { _defaultGateway = value ?? new byte[4]; }
        }
    }
}
