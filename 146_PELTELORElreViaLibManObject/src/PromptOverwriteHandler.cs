/*
 * Turns the archive notify handler's overwrite prompt for one library into the yes or no answer
 * InstallLibrary's callback expects. YesToAll overwrites, while NoToAll, any other answer or a
 * missing handler keeps the existing file. Abort also clears Continue, which ExtractArchiveItem
 * returns.
 */
namespace PELTELOR.ElreVia.LibManObject
{
  using PELTELOR.ElreVia.ProjectArchive;

  sealed internal class PromptOverwriteHandler
  {
    private IExtractProjectArchiveNotifyHandler _notifyHandler;
    private string _libName;

    public bool Continue { get; private set; }

    public PromptOverwriteHandler(IExtractProjectArchiveNotifyHandler notifyHandler, string libName)
    {
      Continue = true;
      _notifyHandler = notifyHandler;
      _libName = libName;
    }

    public bool QueryOverwriteCallback()
    {
      PromptOverwriteResult result = PromptOverwriteResult.NoToAll;
      if (_notifyHandler != null)
      {
        result = _notifyHandler.PromptOverwrite(_libName, null);
      }
      switch (result)
      {
        case PromptOverwriteResult.YesToAll:
          return true;
        default:
        case PromptOverwriteResult.NoToAll:
          return false;
        case PromptOverwriteResult.Abort:
          Continue = false;
          return false;
      }
    }
  }
}
