/*
 * IDs of the slave-configuration, input and output parameters in a host parameter set.
 */
namespace PELTELOR.ElreVia.DeviceEditorASInterface
{
    class ParamIDs
    {
        public const long SlaveConfig = 256;
        public const long Inputs = 1000;
        public const long Outputs = 2000;
    }
}
