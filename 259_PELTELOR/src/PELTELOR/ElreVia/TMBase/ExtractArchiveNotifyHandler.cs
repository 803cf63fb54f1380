/*
 * Answers the prompts raised while a project archive is extracted, with no user interaction:
 * existing items are overwritten or skipped according to the constructor flag, and any extraction
 * error aborts.
 */
using PELTELOR.ElreVia.ProjectArchive;

namespace PELTELOR.ElreVia.TMBase
{
    internal class ExtractArchiveNotifyHandler: IExtractProjectArchiveNotifyHandler
    {
        private readonly bool _bOverwrite;

        public ExtractArchiveNotifyHandler(bool Overwrite)
        {
            _bOverwrite = Overwrite;
        }
        #region IExtractProjectArchiveNotifyHandler Members

        public PromptOverwriteResult PromptOverwrite(string stItemOrFile, string stAdditionalText)
        {
            if (_bOverwrite)
            {
                return PromptOverwriteResult.Overwrite;
            }
            return PromptOverwriteResult.Ignore;
        }

        public PromptErrorResult PromptError(string stItemOrFile, string stReason)
        {
            // Throws instead of returning a PromptErrorResult, so one failed item fails the whole
            // test step.
            throw new TestManager.Execution.TestFailedException("The object " + stItemOrFile + " could not be extracted. " + stReason);
        }

        #endregion
    }
}
