// Missing vendor code (CdsObjectsHelper): the part's own service interfaces, not shipped with it; written for this build
// from what its classes implement and its callers use, compiled into 007_CdsObjectsHelper. Not the vendor's own file.
using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Devices
{
	/// <summary>
	/// Settings of the controller (target) a object lies below.
	/// </summary>
	public interface ITargetHelper
	{
		bool GetEnableDiagnosisForDevices(IMetaObjectStub referenceStub);

		void SetEnableDiagnosisForDevices(IMetaObjectStub referenceStub, bool enable);
	}
}
