/*
 * Declares a data model for one commissioning object and connector that holds a list of commission
 * parameters. Values are read and written as strings by parameter id or name, using the try
 * pattern. The model is refreshed from a load flag, from a copied parameter list, or from uploaded
 * online variable references.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.Commission
{
    public interface ICommissionDataModel
    {
        bool UpdatedExternal { get; }

        bool IsDeviceObject { get; }

        Guid ObjectGuid { get; }

        int ConnectorId { get; }

        IFunctionBlockInfo FbInfo { get; }

        IList<ICommissionParameter> ParameterList { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub MetaObjectStub { get; }

        /// <summary>
        /// Each extra overload adds a connector id and then a component path to the lookup.
        /// </summary>
        bool TryGetValue(long paramId, out string value);

        bool TryGetValue(long paramId, out string value, int connectorId);

        bool TryGetValue(long paramId, out string value, int connectorId, string cmpPath);

        bool TryGetValue(string paramName, out string value);

        bool TrySetValue(string value, long paramId);

        bool TrySetValue(string value, long paramId, int connectorId);

        bool TrySetValue(string value, long paramId, int connectorId, string cmpPath);

        bool TrySetValue(string value, string paramName);

        void Update(bool load);

        void Update(IList<ICommissionParameter> src);

        /// <summary>
        /// The function receives a parameter paired with an online variable reference and returns a
        /// bool for that pair.
        /// </summary>
        void Update(IList<IOnlineVarRef> uploadVarList,
            Func<ICommissionParameter, IOnlineVarRef, bool> predict);

   }
}
