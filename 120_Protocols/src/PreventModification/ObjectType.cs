namespace Protocols.PreventModification
{
	/// <summary>
	/// The different type of the objects.
	/// </summary>
	public enum ObjectType
	{
		/// <summary>
		/// Gvl object type.
		/// </summary>
		Gvl,

		/// <summary>
		/// POU object type.
		/// </summary>
		Pou,
	}
}
