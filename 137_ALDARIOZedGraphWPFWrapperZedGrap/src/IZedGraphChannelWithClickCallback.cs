/*
 * Adds to a graph channel one method that receives the index of a clicked data point.
 */
using System.ComponentModel;

namespace ALDARIO.ZedGraphWPFWrapper.ZedGraphHandling
{
    public interface IZedGraphChannelWithClickCallback : IZedGraphChannel, INotifyPropertyChanged
    {
        void DataPointClicked(int pointIndex);
    }
}
