/*
 * Editor for a V2 scope that takes recorded data, either one point for a channel or a set of
 * values per device reference. It exposes commands to switch online or offline and to start or
 * stop recording, and adds channels from device parameters.
 */
using System.Windows.Input;
using PELTELOR.ElreVia.Core.Objects;
using ALDARIO.ParameterModel;

namespace ALDARIO.Combivis.Base.Scope.V2
{
    public interface IScopeEditor : IEditor
    {
        void AddDataPoint(IScopeChannelInformation channelInformation, int rawValue, long timestamp, int deviceTimestamp = -1);
        void AddDataPointSet(int deviceReference, long timestamp, int[] data);
        IScopeObject ScopeObjectToRead { get; }

        ICommand SwitchToOnlineCommand { get; }
        ICommand SwitchToOfflineCommand { get; }
        ICommand StartRecordingCommand { get; }
        ICommand StopRecordingCommand { get; }

        void AddChannel(IKEBDeviceParameter parameter);
    }
}
