// Stand-in of the host (IDE core) type ILoggerTextTranslatorFactory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Logging
{
    /// <summary>Creates translators of device log texts.</summary>
    public interface ILoggerTextTranslatorFactory
    {
        /// <summary>The translator for the device's log texts, or null if there is none.</summary>
        ILoggerTextTranslator CreateLoggerTextTranslator(DeviceObject.IDeviceObject3 device);
    }
}
