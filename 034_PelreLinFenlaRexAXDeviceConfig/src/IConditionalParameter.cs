/*
 * Declares a parameter addressed by connector, parameter id and component path. It carries its
 * config parameter set, config operation, device association and customized item, plus the
 * conditions it depends on.
 */
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface IConditionalParameter
    {
        int ConnectorId { get; }

        long ParameterId { get; }

        string ComponentPath { get; }

        IConfigParamSet ConfigParamSet { get; }

        IConfigOperation ConfigOperation { get; }

        DeviceAssociation DeviceAssociation { get; }

        IEnumerable<ICondition> Conditions { get; }

        ICustomizedItem CustomizedItem { get; }
    }
}
