using System;

namespace Hadron
{
	/// <summary>
	/// This class contents the fixed information about project profiles.
	/// </summary>
	public static class ProjectProfilesCommon
	{
		/// <summary>
		/// Custom profile identifier.
		/// </summary>
		public const String CustomProfile = "Custom";

		/// <summary>
		/// RTU profile identifier.
		/// </summary>
		public const String RtuProfile = "RtuProfile";
	}
}
