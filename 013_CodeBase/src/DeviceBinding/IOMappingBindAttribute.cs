using System;


namespace CodeBase.DeviceBinding
{
	/// <summary>Determines the first channel and the search range of an IO connections module.</summary>
	/// <remarks><para>This is necessary only if you do not specify a module type in <typeref name="ConnectorBindAttribute" />.</para></remarks>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class IOMappingBindAttribute : Attribute
	{
		#region Constructors


		/// <summary>Initializes an instance of the <typeref name="IOMappingBindAttribute" /> class. </summary>
		/// <param name="firstId">The first I/O channel of connected IO module.</param>
		/// <param name="searchRange">The last I/O channel of connected IO module.</param>
		public IOMappingBindAttribute(long firstId, long searchRange)
		{
			// Both values are stored unchecked. Nothing here requires searchRange to be at least
			// firstId.
			this.FirstId = firstId;
			this.SearchRange = searchRange;
		}

		#endregion Constructors
		#region Properties


		/// <summary>The first I/O channel of connected IO module.</summary>
		public long FirstId { get; private set; }


		/// <summary>The last I/O channel of connected IO module.</summary>
		public long SearchRange { get; private set; }

		#endregion Properties
	}
}
