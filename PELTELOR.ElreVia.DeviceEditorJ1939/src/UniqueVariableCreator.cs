// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (unique names of the variables its IO channels create).
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// The names of the variables the IO channels of a connector create (IEC names: case does not count). A name asked
    /// for again gets a number appended ("x" → "x_1"), so that no two channels create the same variable.
    /// </summary>
    public class UniqueVariableCreator
    {
        private readonly HashSet<string> _names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public UniqueVariableCreator()
        {
        }

        /// <summary>Takes the names of the variables the connector's channels create already.</summary>
        public UniqueVariableCreator(IConnector connector)
        {
            if (connector?.HostParameterSet == null)
                return;
            foreach (IParameter parameter in connector.HostParameterSet)
            {
                if (parameter.ChannelType == ChannelType.None)
                    continue;
                foreach (string name in CreatedVariables(parameter))
                    _names.Add(name);
            }
        }

        /// <summary>The variables the channel's mappings create.</summary>
        internal static IEnumerable<string> CreatedVariables(IDataElement channel)
        {
            IIoMapping mapping = channel.IoMapping;
            if (mapping == null)
                yield break;
            foreach (IVariableMapping variableMapping in mapping.VariableMappings)
                if (variableMapping.CreateVariable && !string.IsNullOrEmpty(variableMapping.Variable))
                    yield return variableMapping.Variable;
        }

        /// <summary>A name given back (its channel is removed).</summary>
        public void Release(string name)
        {
            _names.Remove(name);
        }

        /// <summary>The name, or the name with the first free number appended; taken from now on.</summary>
        public string GetUniqueName(string name)
        {
            string unique = name;
            for (int n = 1; _names.Contains(unique); n++)
                unique = name + "_" + n.ToString(CultureInfo.InvariantCulture);
            _names.Add(unique);
            return unique;
        }
    }
}
