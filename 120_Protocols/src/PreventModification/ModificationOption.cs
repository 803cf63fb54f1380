namespace Protocols.PreventModification
{
	using System;

	/// <summary>
	/// Specifies the modification behavior.
	/// </summary>
	[Flags]
	public enum ModificationOption
	{
		/// <summary>
		/// Indicates that the object is always read only.
		/// </summary>
		None = 0,

		/// <summary>
		/// Indicates that the object can be modified.
		/// </summary>
		Modify = 1,

		/// <summary>
		/// Indicates that the object can be renamed.
		/// </summary>
		Rename = 2,

		/// <summary>
		/// Indicates that the object can be removed.
		/// </summary>
		Remove = 4,

		/// <summary>
		/// Indicates that the object can be edited.
		/// </summary>
		Edit = 8,

		/// <summary>
		/// Indicates that the object can be modified or edited.
		/// </summary>
		EditOrModify = Modify | Edit,

		/// <summary>
		/// Indicates that the object is always writable.
		/// </summary>
		All = Modify | Rename | Remove | Edit,
	}
}
