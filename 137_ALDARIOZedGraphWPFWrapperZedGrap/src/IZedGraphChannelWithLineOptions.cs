/*
 * Adds to a graph channel a settable flag that turns its line on or off.
 */
using System.ComponentModel;

namespace ALDARIO.ZedGraphWPFWrapper.ZedGraphHandling
{
    public interface IZedGraphChannelWithLineOptions : IZedGraphChannel, INotifyPropertyChanged
    {
        bool ShowLine { get; set; }
    }
}
