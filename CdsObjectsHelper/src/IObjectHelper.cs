// Missing vendor code (CdsObjectsHelper): the part's own service interfaces, not shipped with it; written for this build
// from what its classes implement and its callers use, compiled into 007_CdsObjectsHelper. Not the vendor's own file.
using CdsObjectsHelper.Devices;
using CdsObjectsHelper.Editors;
using CdsObjectsHelper.Pous;

namespace CdsObjectsHelper
{
	/// <summary>
	/// The helpers other plug-ins use on devices, parameters, targets, POUs and editors.
	/// </summary>
	public interface IObjectHelper
	{
		IDeviceHelper Device { get; }

		IEditorHelper Editor { get; }

		IParameterHelper Parameter { get; }

		IPouHelper Pou { get; }

		ITargetHelper TargetHelper { get; }

		IValueParser ValueParser { get; }
	}
}
