/*
 * Answers the callbacks raised while a project archive is extracted. Overwrite prompts get Yes or
 * No from a flag fixed at construction. Any reported error ends the test at once with a
 * TestFailedException that carries the item and the reason.
 */
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDriverProjects
{
	internal class ExtractArchiveNotifyHandler : IExtractProjectArchiveNotifyHandler
	{
		#region IExtractProjectArchiveNotifyHandler Members

		public PromptOverwriteResult PromptOverwrite(string stItemOrFile, string stAdditionalText)
		{
			if(_bOverwrite)
				return PromptOverwriteResult.Yes;
			return PromptOverwriteResult.No;
		}

		public PromptErrorResult PromptError(string stItemOrFile, string stReason)
		{
			// No PromptErrorResult is ever returned, so extraction cannot be told to skip or retry
			// an item.
			throw new TestFailedException(string.Format(Strings.Error_ExtractProjectArchive_Pattern, stItemOrFile, stReason));
		}

		#endregion
		#region C'tor
		public ExtractArchiveNotifyHandler(bool Overwrite)
		{
			_bOverwrite = Overwrite;
		}
		private readonly bool _bOverwrite;
		#endregion
	}
}
