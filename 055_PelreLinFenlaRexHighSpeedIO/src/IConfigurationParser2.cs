/*
 * Extends IConfigurationParser with a pin-selection support check, the PO input limit setting
 * identifiers and their class types, and an IUpdateStrategy chosen per function type.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface IConfigurationParser2 : IConfigurationParser
    {
        bool CanSupportPinSelection();

        /// <summary>
        /// get PO Input limit function identifiers
        /// </summary>
        IList<string> GetPoInputLimitSettingIdentifier();

        Type GetPoInputLimitSettingClassType(string functionIdentifier);

        IUpdateStrategy GetUpdateStrategy(LogicalFunctionType type);

    }
}
