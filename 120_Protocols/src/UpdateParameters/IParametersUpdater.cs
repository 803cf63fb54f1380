namespace Protocols.UpdateParameters
{
	using _3S.ElreVia.Core.Objects;

	/// <summary>
	/// Updates the parameters of the given target.
	/// </summary>
	public interface IParametersUpdater
	{
		void Update(IMetaObjectStub targetStub);
	}
}
