/*
 * Runs a callback on a fresh editor group and saves all its editors afterwards, committing only
 * when the callback returns true.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using CommunityToolkit.Diagnostics;


namespace CdsObjectsHelper.Editors
{
	[TypeGuid("{4c6822ab-bd5b-4806-bfae-100a3dfbfed7}")]
	public class GroupEditorsManager : IGroupEditorsManager
	{
		public IGroupEditors CreateGroup() => new GroupEditors();

		public bool RunGroupEditors(Action<IGroupEditors> execute)
		{
			Guard.IsNotNull(execute, nameof(execute));
			return RunGroupEditors(scope =>
			{
				execute(scope);
				return true;
			});
		}

		public bool RunGroupEditors(Func<IGroupEditors, bool> execute)
		{
			Guard.IsNotNull(execute, nameof(execute));
			IGroupEditors scope = CreateGroup();
			bool commit = false;
			try
			{
				commit = execute(scope);
			}
			finally
			{
				// Runs even when execute throws; the group saves with commit false before the
				// exception propagates.
				scope.SaveAllEditors(commit);
			}
			return commit;
		}
	}
}
