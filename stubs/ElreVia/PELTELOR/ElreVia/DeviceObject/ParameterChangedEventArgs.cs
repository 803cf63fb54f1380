// Stand-in of the host (IDE core) type ParameterChangedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A parameter of a device changed.</summary>
    public class ParameterChangedEventArgs : EventArgs
    {
        public ParameterChangedEventArgs(IParameter parameter)
        {
            Parameter = parameter;
        }

        public ParameterChangedEventArgs(IParameter parameter, int nConnectorId, string[] path)
            : this(parameter)
        {
            ConnectorId = nConnectorId;
            Path = path;
        }

        public ParameterChangedEventArgs(IParameter parameter, int nConnectorId, string[] path, IDataElement dataElement)
            : this(parameter, nConnectorId, path)
        {
            _dataElement = dataElement;
        }

        readonly IDataElement _dataElement;

        /// <summary>The element that changed: the one given, else the parameter itself (its path is empty) or its sub-element named by the path.</summary>
        public IDataElement DataElement
        {
            get
            {
                if (_dataElement != null)
                    return _dataElement;
                IDataElement element = Parameter;
                foreach (string stName in Path ?? new string[0])
                    element = element?[stName];
                return element;
            }
        }

        public IParameter Parameter { get; }

        /// <summary>The connector of the parameter (-1: the device's own parameters).</summary>
        public int ConnectorId { get; } = -1;

        /// <summary>The path of the changed sub-element below the parameter (empty: the parameter itself).</summary>
        public string[] Path { get; } = new string[0];
    }
}
