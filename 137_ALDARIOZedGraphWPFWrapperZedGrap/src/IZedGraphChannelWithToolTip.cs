/*
 * Adds to a graph channel a method that returns tooltip text for the point at a given index.
 */
using System.ComponentModel;

namespace ALDARIO.ZedGraphWPFWrapper.ZedGraphHandling
{
    public interface IZedGraphChannelWithToolTip : IZedGraphChannel, INotifyPropertyChanged
    {
        string GetToolTipForPoint(int pointIndex);
    }
}
