/*
 * Creates GSDMLConverter instances, a new one per call. The safe-submodule request passes true to
 * the constructor, and the plain submodule request passes false.
 */
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
	[ConditionalActivateMessages("AP.Safety")]
	[TypeGuid("{FC467070-0B50-4296-B95D-FACFDF418762}")]
	internal class GSDMLConverterFactory : IConverterFactory
	{
		public GSDMLConverterFactory()
		{
		}

		public ISubmoduleConverter GetSubmoduleConverter()
		{
			return new GSDMLConverter(false);
		}

		public ISafeSubmoduleConverter GetSafeSubmoduleConverter()
		{
			return new GSDMLConverter(true);
		}
	}
}
