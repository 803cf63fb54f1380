/*
 * Describes an equatable commissioning object identified by Guid, with cycle time and instance
 * name. It yields its data model and builds declaration, initialize and after-read-inputs
 * statements through a builder.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.Commission
{
    public interface ICommissioningObject : IEquatable<ICommissioningObject>
    {
        Guid ObjectGuid { get; }

        long CycleTime { get; }

        string InstanceName { get; }

        ICommissionDataModel GetDataModel();

        IStatement GetDeclaration(ILanguageModelBuilder lmbuilder);

        IStatement CreateAfterReadInputsCall(ILanguageModelBuilder lmbuilder);

        IStatement CreateInitializeCall(ILanguageModelBuilder lmbuilder);
    }
}
