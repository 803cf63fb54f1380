// Written for this build (the family's own missing code, from part 139's callers): the second configurator access contract.
using ALDARIO.Configurator.Interfaces.DataModels;

namespace ALDARIO.Configurator.Interfaces.DataAccess
{
    /// <summary>Configurator access that also tells about the configurator database.</summary>
    public interface IConfiguratorDataAccess2 : IConfiguratorDataAccess
    {
        IDatabaseInfo GetDatabaseInfo();
    }
}
