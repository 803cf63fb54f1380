using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Arguments passed to the hook; the hook changes the result only through ModifyLocation, since
	/// the properties are read-only.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Arguments class for <see cref="ISvnLocationCustomizationHook.CustomizeLocationCreation"/>
	/// </summary>
	public interface ISvnLocationCustomizationArgs
	{
		/// <summary>
		/// The node whose location is created
		/// </summary>
		IPSNode Node { get; }
		/// <summary>
		/// The display name of the node
		/// </summary>
		string DisplayName { get; }
		/// <summary>
		/// The normalized name that is used for the location
		/// </summary>
		string NormalizedName { get; }
		/// <summary>
		/// The format string that is used if a collision occurs
		/// </summary>
		string CollisionFormatString { get; }
		/// <summary>
		/// Modifies the location that is created
		/// </summary>
		/// <param name="stNormalizedName">The normalized name to use</param>
		/// <param name="stCollisionFormatString">The collision format string to use</param>
		void ModifyLocation(string stNormalizedName, string stCollisionFormatString);
	}

	/// <summary>
	/// Obsolete hook kept for compatibility; in the example a null collision format string is
	/// passed to ModifyLocation.
	/// </summary>
	[Obsolete("This hook is specific to the SVN plugin and may be phased out in a future version. You should implement the RCS neutral interface IRcsLocationCustomizationHook (in the RevisionControlSystemHooks) instead.")]
	[ReleasedInterface]
	/// <summary>
	/// Hook interface for location customization
	/// </summary>
	public interface ISvnLocationCustomizationHook
	{
		/// <summary>
		/// Called when the SVN plugin detected a object path collision.
		/// </summary>
		/// <param name="args">Information about the collision</param>
		/// <example>
		/// To allow stored location names with different case errors in an environemnt need this, you can define a name for an object that can coexist
		/// and is not erros, lets say you have a prg_main in a sibling of main:
		/// <code>
		/// public void CustomizeLocationCreation(ISvnLocationCustomizationArgs args)
		/// {
		///     args.ModifyLocation("prg_Main.prgDos", null);
		/// }
		/// </code>
		/// </example>
		void CustomizeLocationCreation(ISvnLocationCustomizationArgs args);
	}
}
