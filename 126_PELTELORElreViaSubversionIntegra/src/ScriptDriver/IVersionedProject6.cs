/*
 * Declares a Subversion script interface that extends IVersionedProject5 with six copy overloads,
 * a read-only info property, a version summary getter and a string-returning check, all left to
 * implementers.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	/// <summary>
	/// Provides methods and properties to manage Subversion for a project.
	/// </summary>
	[ReleasedInterface]
	public interface IVersionedProject6 : IVersionedProject5
	{
		/// <summary>
		/// The copy overloads pair a Uri or string target with a bool flag, a long revision number
		/// or a DateTime as the source choice; switch_to_new_location defaults to false.
		/// </summary>
		void   copy(Uri    newLocation, string commit_message, bool base_revision, bool switch_to_new_location = false);
		void   copy(string newLocation, string commit_message, bool base_revision, bool switch_to_new_location = false);
		void   copy(Uri    newLocation, string commit_message, long source_revision, bool switch_to_new_location = false);
		void   copy(string newLocation, string commit_message, long source_revision, bool switch_to_new_location = false);
		void   copy(Uri    newLocation, string commit_message, DateTime source_revision, bool switch_to_new_location = false);
		void   copy(string newLocation, string commit_message, DateTime source_revision, bool switch_to_new_location = false);

		ISvnInfo info
		{
			get;
		}
		
		ISvnVersionSummary get_version_summary();

		string check_objects_preventing_safe_merge();
	}
}
