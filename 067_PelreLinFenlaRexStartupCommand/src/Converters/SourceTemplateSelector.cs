/*
 * Chooses the WPF data template for a command by its SourceType number, read as a
 * SourceDisplayType.
 */
using PelreLin.FenlaRex.StartupCommand.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.StartupCommand.Converters
{
    public class SourceTemplateSelector : DataTemplateSelector
    {
        public DataTemplate VacantTemplate { get; set; }
        public DataTemplate AdditionalTemplate { get; set; }
        public DataTemplate BrowseTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // File and folder browsing share BrowseTemplate, so 2 (FolderBrowse) gives
            // BrowseTemplate; None and any out-of-range number, such as 7, fall back to
            // VacantTemplate.
            switch ((SourceDisplayType)(item as CommandViewModelBase).SourceType)
            {
                case SourceDisplayType.None:
                    return VacantTemplate ;
                case SourceDisplayType.AdditionalFiles:
                    return AdditionalTemplate;
                case SourceDisplayType.FileBrowse:
                    return BrowseTemplate;
                case SourceDisplayType.FolderBrowse:
                    return BrowseTemplate;
                default:
                    return VacantTemplate;
            }
        }   
    }   
}
