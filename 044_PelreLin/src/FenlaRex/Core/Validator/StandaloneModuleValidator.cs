/*
 * Accepts devices whose adapter property marks them as standalone modules, and lets them be added
 * or swapped without further checks. GetMatch reports Device only when the repository supplies an
 * adapter property with that node role. A missing property or any other role gives Unknown.
 * ValidateBeforeAdd and IsCompatibleDevice return true without writing to the result.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Validator;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Validator
{
    [TypeGuid("{023DCDBA-31E0-4C4C-B735-67C725D98180}")]
    internal class StandaloneModuleValidator : FieldbusValidator
    {
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            if (APEnvironment.DiaDeviceRepo.GetAdapterProperty(id, false, out var adapterProperty))
            {
                if (adapterProperty.NodeRole != FieldbusNodeRole.StandaloneModule)
                    return MatchCode.Unknown;
                
                return MatchCode.Device;
            }
            
            return MatchCode.Unknown;
        }
        
        public override bool ValidateBeforeAdd(IDeviceObject5 deviceObj, IPSNode parentNode, IValidationResult result)
        {
            return true;
        }

        public override bool IsCompatibleDevice(IPSNode currentNode, IDeviceIdentification newId, IValidationResult result)
        {
            return true;
        }
    }
}
