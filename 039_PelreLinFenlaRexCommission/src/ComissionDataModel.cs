/*
 * Keeps the commissioning parameters of one function block that belong to one project object, and
 * moves their values between that object and memory. The constructor resolves the object's meta
 * stub, records whether it is a device object and loads every parameter from it at once. After
 * that, values change in memory through the TrySetValue overloads, through a new parameter list or
 * through uploaded online variables. Update(false) is the only path that writes them back into the
 * object. Lookups by id work only for device objects, while lookups by name work for any object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface.Services;

namespace PelreLin.FenlaRex.Commission
{
    /// <summary>
    /// 匹配功能块的参数信息
    /// </summary>
    internal class ComissionDataModel : ICommissionDataModel
    {
        private readonly IMetaObjectStub _metaObjStub;
        private ILogWrapper _logger;

        public ComissionDataModel(int projectHandle, Guid objGuid, IFunctionBlockInfo fbInfo, IList<ICommissionParameter> paramList)
        {
            ObjectGuid = objGuid;
            FbInfo = fbInfo;
            ParameterList = paramList;
            ConnectorId = -1;
            _metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid);
            // Stored once here. TryGetParameter by id checks it and returns nothing for objects
            // that are not devices.
            IsDeviceObject = typeof(IDeviceObject).IsAssignableFrom(_metaObjStub.ObjectType);
            // Loading runs before the chained constructor assigns ConnectorId, so it always sees
            // -1; LoadFromObject does not read it. A non-empty list on an object that is not an
            // IDeviceObject makes construction throw InvalidObjectGuidException.
            Update(true);
        }

        public ComissionDataModel(int projectHandle, Guid objGuid, int connectorId, IFunctionBlockInfo fbInfo, IList<ICommissionParameter> paramList)
            : this(projectHandle, objGuid, fbInfo, paramList)
        {
            ConnectorId = connectorId;
        }

        public void Update(bool load)
        {
            if (load)
            {
                LoadFromObject();
            }
            else
            {
                WriteToObject();
            }
        }

        public void Update(IList<ICommissionParameter> src)
        {
            if (src == null)
            {
                return;
            }
            // Swaps the list reference and only flags the change. Nothing reaches the object until
            // Update(false) is called.
            ParameterList = src;
            UpdatedExternal = true;
        }

        /// <summary>
        /// For each variable whose state is Ok, the first non-null parameter accepted by predict
        /// takes the variable's value as text. Unmatched variables are ignored, and UpdatedExternal
        /// is set even when nothing matched.
        /// </summary>
        public void Update(IList<IOnlineVarRef> uploadVarList, Func<ICommissionParameter, IOnlineVarRef, bool> predict)
        {
            foreach (IOnlineVarRef onlineVar in uploadVarList)
            {
                if (onlineVar.State != VarRefState.Ok) // the stand-in's spelling of the state (OK)
                {
                    continue;
                }
                ICommissionParameter p = ParameterList.Where(param => (param != null && predict(param, onlineVar))).FirstOrDefault();
                if (p != null)
                {
                    p.Value = onlineVar.Value.ToString();
                }
            }
            UpdatedExternal = true;
        }

        private void WriteToObject()
        {
            if (ParameterList == null || !ParameterList.Any())
            {
                return;
            }
            IDeviceObject device = null;
            try
            {
                // Opens the object for modification. The finally block commits it through
                // SetObject only when the cast gave a device.
                device = APEnvironment.ObjectMgr.GetObjectToModify(_metaObjStub.ProjectHandle, _metaObjStub.ObjectGuid).Object as IDeviceObject;
                if (device == null)
                {
                    Logger.Error(this.ToTypeFullName(), string.Format(CultureInfo.InvariantCulture, "Invalid object Guid: {0}", _metaObjStub.ObjectGuid));
                    throw new InvalidObjectGuidException(_metaObjStub.ProjectHandle, _metaObjStub.ObjectGuid);
                }
                // If a Save throws partway, the finally block still commits the device, so
                // parameters saved before the failure are kept.
                foreach (ICommissionParameter p in ParameterList)
                {
                    p.Save(device);
                }
            }
            finally
            {
                if (device != null)
                {
                    APEnvironment.ObjectMgr.SetObject(device.MetaObject, true);
                }
            }
        }

        private void LoadFromObject()
        {
            if (ParameterList == null || !ParameterList.Any())
            {
                return;
            }
            // Opened read-only, so unlike WriteToObject nothing has to be committed afterwards.
            IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(_metaObjStub.ProjectHandle, _metaObjStub.ObjectGuid).Object as IDeviceObject;
            if (device == null)
            {
                Logger.Error(this.ToTypeFullName(), string.Format(CultureInfo.InvariantCulture, "Invalid object Guid: {0}", _metaObjStub.ObjectGuid));
                throw new InvalidObjectGuidException(_metaObjStub.ProjectHandle, _metaObjStub.ObjectGuid);

            }
            foreach (ICommissionParameter p in ParameterList)
            {
                p.Load(device);
            }
        }

        public bool TryGetValue(long paramId, out string value)
        {
            // -1 and a null component path are the defaults passed to the matching rule in
            // DataElementHelper.IsSameParameter.
            return TryGetValue(paramId, out value, -1, null);
        }

        public bool TryGetValue(long paramId, out string value, int connectorId)
        {
            return TryGetValue(paramId, out value, connectorId, null);
        }

        public bool TryGetValue(long paramId, out string value, int connectorId, string cmpPath)
        {
            value = null;
            // Returns false with value left null when the object is not a device or no device
            // parameter matches.
            ICommissionParameter p = TryGetParameter(paramId, connectorId, cmpPath);
            if (p == null)
            {
                return false;
            }
            value = p.Value;
            return true;
            
        }

        public bool TryGetValue(string paramName, out string value)
        {
            value = null;
            ICommissionParameter p = TryGetParameter(paramName);
            if (p == null)
            {
                return false;
            }
            value = p.Value;
            return true;
        }

        public bool TrySetValue(string value, long paramId)
        {
            return TrySetValue(value, paramId, -1, null);
        }

        public bool TrySetValue(string value, long paramId, int connectorId)
        {
            return TrySetValue(value, paramId, connectorId, null);
        }

        public bool TrySetValue(string value, long paramId, int connectorId, string cmpPath)
        {
            ICommissionParameter p = TryGetParameter(paramId, connectorId, cmpPath);
            if (p == null)
            {
                return false;
            }
            // Changes only the in-memory value. It is persisted when Update(false) runs.
            p.Value = value;
            return true;
        }

        public bool TrySetValue(string value, string paramName)
        {
            ICommissionParameter p = TryGetParameter(paramName);
            if (p == null)
            {
                return false;
            }
            p.Value = value;
            return true;
        }

        public bool UpdatedExternal { get; private set; }

        public bool IsDeviceObject { get; private set; }

        public int ConnectorId { get; private set; }

        public Guid ObjectGuid { get; private set; }

        public IFunctionBlockInfo FbInfo { get; private set; }

        public IList<ICommissionParameter> ParameterList { get; private set; }

        protected ICommissionParameter TryGetParameter(long paramId, int connectorId = -1, string cmpPath = null)
        {
            if (!IsDeviceObject)
            {
                return null;
            }

            // Only parameters flagged IsDeviceParameter are considered, and the first one that
            // IsSameParameter accepts wins.
            return ParameterList.Where(parameter => (parameter.IsDeviceParameter && APEnvironment.DataElementHelper.IsSameParameter(parameter.ConnectorId, parameter.ParameId, parameter.ComponentPath, connectorId, paramId, cmpPath))).FirstOrDefault();
        }

        protected ICommissionParameter TryGetParameter(string paramName)
        {
            // Invariant-culture comparison is case-sensitive, so "Gain" does not match "gain". The
            // first parameter with that name is returned.
            return ParameterList.Where(parameter => parameter.Name.Equals(paramName, StringComparison.InvariantCulture)).FirstOrDefault();
        }

        protected ILogWrapper Logger
        {
            // Fetched from APEnvironment on first use and then cached for later calls.
            get { return _logger ?? (_logger = APEnvironment.LogWrapper); }
        }

        public IMetaObjectStub MetaObjectStub
        {
            get { return _metaObjStub; }
        }
    }
}
