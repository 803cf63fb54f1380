// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: the communication scheduler.
using System;

namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>
    /// Sends the requests of its clients to the devices, one at a time, over the channels opened for
    /// the device references (part 086, ALDARIOCommSchedulerImplementation: the system interface
    /// "ALDARIO.Combivis.Base.Communication.IKEBCommScheduler").
    /// </summary>
    public interface IKEBCommScheduler
    {
        event EventHandler ExclusiveCommunicationSessionStarted;

        event EventHandler ExclusiveCommunicationSessionFinished;

        /// <summary>Opens the channel of the device (or keeps an open one with the same settings); false when it cannot be opened.</summary>
        bool OpenNewChannel(ushort deviceReference, IKEBChannelSettingsBase channelSettings);

        void CloseChannel(ushort deviceReference);

        /// <summary>Registers the client; returns its index (greater than 0).</summary>
        int RegisterClient(IKEBCommClient client);

        void UnRegisterClient(int clientIndex);

        /// <summary>Reserves the device's channel for the client; false when another client holds it.</summary>
        bool LockChannel(int clientIndex, ushort deviceReference);

        void UnlockChannel(int clientIndex, ushort deviceReference);

        /// <summary>Reopens the serial channels of the port with the new baud rate.</summary>
        void InformBaudrateChanged(int comPort, int newBaudRate);

        /// <summary>Serves the client's requests before all others until the session is finished; false when another session runs.</summary>
        bool StartExclusiveCommunicationSession(int commClientIndex);

        void FinishExclusiveCommunicationSession(int commClientIndex);
    }
}
