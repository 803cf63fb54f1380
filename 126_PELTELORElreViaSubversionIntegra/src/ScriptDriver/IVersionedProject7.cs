/*
 * Extends IVersionedProject6 with update and update_to, whose flags default to recursive true and
 * omit_externals and prevent_treeconflicts false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	/// <summary>
	/// Provides methods and properties to manage Subversion for a project.
	/// </summary>
	[ReleasedInterface]
	public interface IVersionedProject7 : IVersionedProject6
	{
		/// <summary>
		/// objects carries [Optional] with no default value, so callers may leave it out.
		/// </summary>
		void update(
			[Optional] IEnumerable<object> objects,
			bool recursive = true,
			bool omit_externals = false,
			bool prevent_treeconflicts = false
			);
		/// <summary>
		/// update_to takes its target revision as a long number or as a DateTime.
		/// </summary>
		void update_to(
			long revision,
			[Optional] IEnumerable<object> objects,
			bool recursive = true,
			bool omit_externals = false,
			bool prevent_treeconflicts = false
			);
		void update_to(
			DateTime revision,
			[Optional] IEnumerable<object> objects,
			bool recursive = true,
			bool omit_externals = false,
			bool prevent_treeconflicts = false
			);
	}
}
