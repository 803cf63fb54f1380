// Missing vendor code (CodeBase.DeviceBinding), written for this build with only the members that its callers use
// (013, 071, 120); not the vendor's own library. Compiled into 013_CodeBase.
namespace CodeBase.DeviceBinding
{
	using System;

	/// <summary>
	/// Ties a bound property to its position id in the language model, with an optional offset
	/// among the properties that share that position.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class PositionIdAttribute : Attribute
	{
		public PositionIdAttribute(long position)
		{
			this.Position = position;
		}

		public PositionIdAttribute(long position, short offset)
		{
			this.Position = position;
			this.Offset = offset;
		}

		public long Position { get; }

		/// <summary>
		/// Null when the attribute was given no offset.
		/// </summary>
		public short? Offset { get; }
	}
}
