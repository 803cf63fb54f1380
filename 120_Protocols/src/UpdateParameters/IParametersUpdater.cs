/*
 * Contract that updates parameters for the given target meta object stub.
 */
namespace Protocols.UpdateParameters
{
	using PELTELOR.ElreVia.Core.Objects;

	public interface IParametersUpdater
	{
		void Update(IMetaObjectStub targetStub);
	}
}
