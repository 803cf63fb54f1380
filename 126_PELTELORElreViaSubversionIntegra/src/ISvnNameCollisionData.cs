using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Passed to name collision queries; ExistingObject may be Guid.Empty when only the file system
	/// shows a clash.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Provides information about a name collision in a project structure when trying to modifiy it. If the same structure is tried to be added device by device, this indictes that
	/// two different or more devices are tried to be inserted at the same location.
	/// </summary>
	public interface ISvnNameCollisionData
	{
		/// <summary>
		/// The rejected node that is to be inserted leading the name collision.
		/// </summary>
		IVirtualPSNode RejectedNode { get; }
		/// <summary>
		/// The full path of the node that was tried to be inserted.
		/// </summary>
		string RejectedNodeFullPath { get; }
		/// <summary>
		/// The exception occured.
		/// </summary>
		ObjectNameNotUniqueException Exception { get; }
		/// <summary>
		/// The already existing object. Can be <see cref="Guid.Empty"/> in an attributive case, so only the file system structure though indicates something has been already there.
		/// </summary>
		Guid ExistingObject { get; }
		/// <summary>
		/// The full path in the project tree the already existing object resides in.
		/// </summary>
		string ExistingObjectFullPath { get; }
	}
}
