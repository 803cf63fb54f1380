// Stand-in of the host (IDE core) type ParamAdapter: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util
{
    /// <summary>
    /// Wraps one device parameter for the Modbus serial slave editor: attached to the parameter of a
    /// parameter set by id; a derived adapter reads the value it needs in Wrap.
    /// </summary>
    public abstract class ParamAdapter
    {
        IParameter _parameter;

        /// <summary>Attaches the adapter to the parameter with the id (absent: Exists is false) and wraps it.</summary>
        public void Attach(IParameterSet parameterSet, long lParameterId)
        {
            _parameter = parameterSet.GetParameter(lParameterId);
            Wrap(_parameter);
        }

        /// <summary>Whether the wrapped parameter exists.</summary>
        public bool Exists
        {
            get { return _parameter != null; }
        }

        public IParameter Parameter
        {
            get { return _parameter; }
        }

        /// <summary>Reads what the adapter needs from the parameter (null when it does not exist).</summary>
        protected abstract void Wrap(IParameter param);
    }
}
