namespace Protocols.PreventModification
{
	using System;
	using PELTELOR.ElreVia.Core.Objects;

	/// <summary>
	/// Property for the prevent modification objects.
	/// </summary>
	[Obsolete("Don't use this property. The project with this property crash when open on ELREVIA.")]
	public interface IPreventModificationProperty : IObjectProperty
	{
		/// <summary>
		/// Gets the modification option.
		/// </summary>
		ModificationOption ModificationOption { get; }
	}
}
