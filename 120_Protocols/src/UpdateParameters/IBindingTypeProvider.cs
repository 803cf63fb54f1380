/*
 * Contract supplying the binding types whose parameters need updating.
 */
namespace Protocols.UpdateParameters
{
	using System;

	public interface IBindingTypeProvider
	{
		Type[] GetBindingsForUpdate();
	}
}
