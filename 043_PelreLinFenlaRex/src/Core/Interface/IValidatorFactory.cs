/*
 * Looks up validators for a device identification, optionally with a project node, and gets
 * descendant or all validators of a type T, which must be a class implementing IValidator.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface
{
    public interface IValidatorFactory
    {
        IList<IValidator> GetValidators(IDeviceIdentification id);

        IList<IValidator> GetValidators(IDeviceIdentification id, IPSNode node);

        IList<T> GetDescendValidators<T>(IDeviceIdentification id) where T: class, IValidator;

        IList<T> GetValidators<T>() where T: class, IValidator;
    }
}
