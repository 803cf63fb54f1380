/*
 * Single yes-or-no test on a meta object stub, exposed through IsRelationshipForParent.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace DeviceService
{
	public interface IDeviceCatalogueCustom
	{
		bool IsRelationshipForParent(IMetaObjectStub stub);
	}
}
