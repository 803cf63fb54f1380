/*
 * Pairs an object Guid with an IAdapter so both are passed around as one value. Neither argument
 * is checked, so a null adapter is stored as given.
 */
using PELTELOR.ElreVia.DeviceObject;

using System;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    internal class AdapterGuid
    {
        private Guid _objectGuid;
        private readonly IAdapter _adapter;

        public AdapterGuid(Guid objectGuid, IAdapter adapter)
        {
            _objectGuid = objectGuid;
            _adapter = adapter;
        }

        public Guid ObjectGuid => _objectGuid;

        public IAdapter Adapter => _adapter;
    }
}
