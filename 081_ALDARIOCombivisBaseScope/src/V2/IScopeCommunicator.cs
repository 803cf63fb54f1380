/*
 * Controls scope data reading: start, request a stop, or force a manual trigger, with property
 * change notification.
 */
using System.ComponentModel;

namespace ALDARIO.Combivis.Base.Scope.V2
{
    public interface IScopeCommunicator : INotifyPropertyChanged
    {
        bool ReadingInProgress { get; }

        void StartReading();
        void RequestStopReading();
        void SetManualTrigger();
    }
}
