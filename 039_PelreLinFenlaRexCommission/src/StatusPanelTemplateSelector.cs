/*
 * Picks the WPF data template for a channel's status panel from the channel type of the bound view
 * model, returning whichever of the two template properties matches that type.
 */
using System.Windows;
using System.Windows.Controls;
using PelreLin.FenlaRex.Commission.LCWizard.Interfaces;

namespace PelreLin.FenlaRex.Commission
{
    public class StatusPanelTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AX5LCTemplate { get; set; }
        public DataTemplate AS02LCTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            IChannelViewModel viewModel = item as IChannelViewModel;

            // Items that are not channel view models get null, so this selector supplies no
            // template for them.
            if (viewModel == null)
            {
                return null;
            }

            switch (viewModel.ChannelType)
            {

                case ChannelType.AS02LC_A:
                    return AS02LCTemplate;
                case ChannelType.AX_501LC10_0A:
                    return AX5LCTemplate;
                // Any channel type other than the two handled cases also gets null.
                default:
                    return null;
            }
        }
    }
}
