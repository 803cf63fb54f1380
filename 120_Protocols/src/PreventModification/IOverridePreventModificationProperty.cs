namespace Protocols.PreventModification
{
	using System;
	using PELTELOR.ElreVia.Core.Objects;

	/// <summary>
	/// Interface for override prevent modification.
	/// </summary>
	[Obsolete("Legacy code. It was kept only to allow opening of old projects.")]
	public interface IOverridePreventModificationProperty
	{
		/// <summary>
		/// Determines whether the specified object is match.
		/// </summary>
		/// <param name="stub">The meta object stub.</param>
		/// <returns>The value that determines whether the specified meta object stub matches.</returns>
		bool IsMatch(IMetaObjectStub stub);

		/// <summary>
		/// Overrides the prevent modification state of the specified stub.
		/// </summary>
		/// <param name="original">The original modification option.</param>
		/// <returns>The updated mofification option.</returns>
		ModificationOption Override(ModificationOption original);
	}
}
