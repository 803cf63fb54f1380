/*
 * Checks a child device against a parent given as a meta object stub, reporting through an out
 * acceptability flag.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace DeviceService
{
	public interface IDeviceRelationshipChecker
	{
		bool CheckParentDeviceAcceptance(IMetaObjectStub parentStub, IDeviceIdentification childIdentification, out bool parentChildAcceptable);
	}
}
