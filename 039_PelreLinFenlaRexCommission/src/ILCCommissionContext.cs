/*
 * Extends the commission context with channel, local and remote ids, and with device operations.
 * These are start and stop, upload and download with completion callbacks, file export and import,
 * point calibration, tare commands and firmware version reading.
 */
using PELTELOR.ElreVia.DeviceEditor;
using System;

namespace PelreLin.FenlaRex.Commission
{
    internal interface ILCCommissionContext : ICommissionContext, IContext
    {
        int ChannelId { get; set; }

        int LocalId { get; set; }

        int RemoteId { get; set; }

        void Start();

        void Stop();

        void Upload(Action acceptAct);

        void Download(Action acceptAct, Nullable<int> channelId = null);

        void Export(string fileName);

        void Import(string fileName);

        void Calibrate(int pointIndex, Action<uint> acceptAct, Action rejectAct);

        void TareZero();

        void SubstractingTare();

        void ClearSubstractingTare();

        void ReadFirmwareVersion(Action<Version> acceptAct);

        Version MinimuFirmwareVersion { get; }
    }
}
