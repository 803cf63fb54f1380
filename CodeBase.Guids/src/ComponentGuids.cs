// Missing vendor code (CodeBase.Guids), written for this build with only the members that the parts in the build use
// (195 through 013's compilation message store); not the vendor's own file. Compiled into 013_CodeBase.
namespace CodeBase.Guids
{
	using System;

	/// <summary>
	/// Type guids of host components that the family creates.
	/// </summary>
	public static class ComponentGuids
	{
		/// <summary>
		/// The message category of the compiler's messages.
		/// </summary>
		public static readonly Guid CompileMessageCategoryGuid = new Guid("{97f48d64-a2a3-4856-b640-75c046e37ea9}");
	}
}
