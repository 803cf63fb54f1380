/*
 * One scope channel: a short ID, the device parameter it records, and a minimum and maximum value.
 */
using ALDARIO.ParameterModel;

namespace ALDARIO.Combivis.Base.Scope
{
    public interface IScopeChannel
    {
        short ID { get; set; }
        IKEBDeviceParameter Parameter { get; set; }
        double MinValue { get; set; }
        double MaxValue { get; set; }
    }
}
