/*
 * Ways a command's source is chosen, each mapped to a template.
 */
namespace PelreLin.FenlaRex.StartupCommand
{
    public enum SourceDisplayType
    {
        None = 0,
        FileBrowse,
        FolderBrowse,
        AdditionalFiles
    }
}
