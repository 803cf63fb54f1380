/*
 * A placeholder IDiagnosis that carries no device. Every member returns a fixed value: empty
 * strings, null references, Guid.Empty, -1 for IDs and indexes, and a status of OK combined with
 * Undefined. Its setters and update methods do nothing, and Changed is never raised. Equals always
 * returns false, even for itself, and CompareTo always returns -1. It has no DeviceType attribute,
 * so DiagnosisBuilder never picks it from its type map.
 */
using System;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Diagnosis
{
    class DummyDiagnosis : IDiagnosis
    {
        public DummyDiagnosis()
        {
        }

        public string Category
        {
            get
            {
                return "DUMMY_DEVICE";
            }
        }


        public int ConnectorId
        {
            get
            {
                // -1 here stands for no connector.
                return -1;
            }
        }

        public IDeviceIdentification DeviceIdentification
        {
            get
            {
                return null;
            }
        }

        public string DeviceName
        {
            get
            {
                return string.Empty;
            }
        }


        public IMetaObjectStub MetaObjeStub
        {
            get
            {
                return null;
            }
        }


        public Guid ObjectGuid
        {
            get
            {
                return Guid.Empty;
            }
        }

        public IParameter2 Parameter
        {
            get
            {
                return null;
            }
        }

        public string RawMessage
        {
            get
            {
                return string.Empty;
            }
        }

        public ModuleStatus Status
        {
            get
            {
                // Both flags are set together, so callers testing either flag will see it set.
                return ModuleStatus.DSOK | ModuleStatus.DSUndefined;
            }
        }

        public string StatusMessage
        {
            get
            {
                return string.Empty;
            }
        }

        public DateTime TimeStamp
        {
            get
            {

                // Not a stored value; each read returns the current time.
                return DateTime.Now;
            }
        }

        public event DiagnosisUpdateHandler Changed;

        /// <summary>
        /// Reports this object as smaller than any other, including itself.
        /// </summary>
        public int CompareTo(IDiagnosis other)
        {
            return -1;
        }

        public IOnlineVariable CreateOnlineVar(IParameter2 parameter, out bool canWatch)
        {
            // Nothing can be watched, and no online variable is created.
            canWatch = false;
            return null;
        }

        

        /// <summary>
        /// Never equal to anything, so an equality-based duplicate check never finds it.
        /// </summary>
        public bool Equals(IDiagnosis other)
        {
            return false;
        }

        public string GetAddress()
        {
            return string.Empty;
        }

        public string GetPosition()
        {
            return string.Empty;
        }

        /// <summary>
        /// Returning false signals that there is no sort index; the index is set to -1 only because
        /// out parameters must be assigned.
        /// </summary>
        public bool GetSortIndex(out int index)
        {
            index = -1;
            return false;
        }

        public void SetRawMessage(string rawMsg, DateTime timeStamp)
        {
        }

        public void UpdateModuleStatus(IDeviceController3 deviceController)
        {
        }
    }
}
