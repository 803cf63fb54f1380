// Stand-in half of the host's device object plug-in (type ParameterSet): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The parameters of a device by id.</summary>
    internal class ParameterSet : IParameterSet
    {
        readonly List<IParameter> _parameters = new List<IParameter>();

        public IParameter this[int nIndex]
        {
            get { return _parameters[nIndex]; }
        }

        public int Count
        {
            get { return _parameters.Count; }
        }

        public bool Contains(long lParameterId)
        {
            return GetParameter(lParameterId) != null;
        }

        public IParameter GetParameter(long lParameterId)
        {
            return _parameters.Find(p => p.Id == lParameterId);
        }

        public void RemoveParameter(long lParameterId)
        {
            _parameters.RemoveAll(p => p.Id == lParameterId);
        }

        /// <summary>A parameter with the same id is replaced.</summary>
        public IParameter AddParameter(long lParameterId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType)
        {
            RemoveParameter(lParameterId);
            var parameter = new Parameter(lParameterId, stName, channelType, new DataElementBase(stType)) { OnlineAccess = onlineAccess, OfflineAccess = offlineAccess };
            _parameters.Add(parameter);
            return parameter;
        }

        public IEnumerator GetEnumerator()
        {
            return _parameters.GetEnumerator();
        }
    }
}
