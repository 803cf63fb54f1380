// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: the communication scheduler, lending serial ports.
namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>The communication scheduler: releases a serial port for other use and reopens its channels afterwards.</summary>
    public interface IKEBCommScheduler3 : IKEBCommScheduler2
    {
        void ReleaseSerialPort(int comPortNr);

        void ReOpenSerialPort(int comPortNr);
    }
}
