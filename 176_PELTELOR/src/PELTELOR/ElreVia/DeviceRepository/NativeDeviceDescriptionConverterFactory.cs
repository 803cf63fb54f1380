/*
 * Registers the native converter with the converter framework. The display name and the file
 * dialog filter come from resource strings. Create builds a new converter on every call, so each
 * import keeps its own stored stream and name.
 */
namespace PELTELOR.ElreVia.DeviceRepository
{
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{D0F8E825-CB17-4699-AC62-B6878FC5B404}")]
	public class NativeDeviceDescriptionConverterFactory : PELTELOR.ElreVia.DeviceObject.IDeviceDescriptionConverterFactory
	{
        #region IDeviceDescriptionConverterFactory Members

        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NativeDeviceDescriptionConverter_Name");
            }
        }

        public PELTELOR.ElreVia.DeviceObject.IDeviceDescriptionConverter Create()
        {
            return new NativeDeviceDescriptionConverter();
        }

        public string FileFilter
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NativeDeviceDescriptionConverter_Filter");
            }
        }

        #endregion
    }
}
