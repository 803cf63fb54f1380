using PELTELOR.ElreVia.Core.ComponentModel;
using System;


namespace PELTELOR.ElreVia.UndoManager
{
	/// <summary>
	/// Provides access to various system services.
	/// </summary>
	internal static class APEnvironment
	{
		#region // Bag
		private static Func<DependencyBag> s_injBag = null;
		/// <summary>
		/// The bag is created on first access to the Lazy value, so dependency injection waits
		/// until a service is first needed.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() =>
		{
			return new DependencyBag();
		});
		#endregion // Bag
	}
}
