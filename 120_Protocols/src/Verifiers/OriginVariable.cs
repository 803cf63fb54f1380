namespace Protocols.Verifiers
{
	using System;
	using PELTELOR.ElreVia.Core.LanguageModel;

	/// <summary>
	/// Stores information about the origin of variables.
	/// </summary>
	public class OriginVariable
	{
		/// <summary>
		/// Gets or sets the project handle for which the origin variables must be stored.
		/// </summary>
		public int ProjectHandle { get; set; }

		/// <summary>
		/// Gets or sets the object guid for which the Origin variables must be stored.
		/// </summary>
		public Guid ObjectGuid { get; set; }

		/// <summary>
		/// Gets or sets the name of the variable which is stored.
		/// </summary>
		public string VariableName { get; set; }

		/// <summary>
		/// Gets or sets the position id of the variable.
		/// </summary>
		public long PositionId { get; set; }

		/// <summary>
		/// Gets or sets the position offset of the variable.
		/// </summary>
		public short PositionOffset { get; set; }

		/// <summary>
		/// This value is later filled in. It depends of the DataLocation.
		/// </summary>
		public IDataLocation DataLocation { get; set; }

		/// <summary>
		/// This value is later on filled in. It depends on the compiled type.
		/// </summary>
		public ICompiledType Type { get; set; }

		/// <summary>
		/// This value is later on filled in. It depends on the compiled type.
		/// </summary>
		public int Size { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether it is an output.
		/// </summary>
		public bool IsOutput { get; set; }
	}
}
