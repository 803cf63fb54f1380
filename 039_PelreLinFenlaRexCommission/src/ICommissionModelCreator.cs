/*
 * Declares a factory building a data model from project handle, object Guid and configuration.
 */
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PelreLin.FenlaRex.Commission
{
    internal interface ICommissionModelCreator
    {
        ICommissionDataModel Create(int projectHandle, Guid objectGuid, CommissioningObjectConfiguration cfg);
    }
}
