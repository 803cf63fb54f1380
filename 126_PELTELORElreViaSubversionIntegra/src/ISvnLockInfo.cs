using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.SubversionIntegration {
	/// <summary>
	/// Lock details as reported with an item; Comment may be null.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnLockInfo {

		/// <summary>
		/// Links the lock back to the locked object.
		/// </summary>
		ISvnObjectInfo ObjectInfo  { get; } //! Additional metadata about the subject
		string Owner { get; } //! Which owns the lock
		/// <summary>
		/// The token identifies the lock itself, not the owner.
		/// </summary>
		string Token { get; } //! Unique lock ID
		string Comment { get; } //! Lock comment, may be NULL
		/// <summary>
		/// True when the comment came across the network.
		/// </summary>
		bool IsRawNetworkComment { get; } //!< TRUE if comment came across network
		DateTime CreationTime { get; } //! Time the lock was created
		DateTime ExpirationTime { get; } //! Time the lock will expire
	}
}
