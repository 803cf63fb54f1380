using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Profile object info; the profile replaces the DOM copy only when attached.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Information provider for profiles
	/// </summary>
	public interface ISvnMetaProfileInfo : ISvnObjectInfo2
	{
		/// <summary>
		/// The profile name
		/// </summary>
		string ProfileName { get; }
		/// <summary>
		/// The profile is known (only attaching the profile onto the DOM at once will overwrite it in the DOM)
		/// </summary>
		Profile Profile { get; }
	}	
}
