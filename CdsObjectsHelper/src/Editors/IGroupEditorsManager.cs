// Missing vendor code (CdsObjectsHelper): the part's own service interfaces, not shipped with it; written for this build
// from what its classes implement and its callers use, compiled into 007_CdsObjectsHelper. Not the vendor's own file.
using System;

namespace CdsObjectsHelper.Editors
{
	/// <summary>
	/// Runs work on a group of editors and saves the group at the end.
	/// </summary>
	public interface IGroupEditorsManager
	{
		IGroupEditors CreateGroup();

		bool RunGroupEditors(Action<IGroupEditors> execute);

		bool RunGroupEditors(Func<IGroupEditors, bool> execute);
	}
}
