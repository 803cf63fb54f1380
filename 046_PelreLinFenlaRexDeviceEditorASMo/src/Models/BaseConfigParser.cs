/*
 * Base class for parsers that read one connector's configuration into named sub-components.
 * Subclasses create their properties and register each one through LoadProperty.
 * NewConnParaProvider can supply parameter providers for them. LoadProperty loads each property's
 * data and stores it by name. By default, LoadConfiguration just reruns LoadConfigData.
 */
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using GalaSoft.MvvmLight;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Models
{
    public abstract class BaseConfigParser : BoolComponent
    {
        protected const int CONNECTOR_ID = 2;

        public IDeviceObjectProvider DevObjProvider { get; }
        public string DevObjIdentifier { get; }

        protected BaseConfigParser(IDeviceObjectProvider devObjProvider, string devObjIdentifier) : base(null)
        {
            // The dictionary exists before any subclass can register a property through
            // LoadProperty.
            _subComponents = new Dictionary<string, IConfigurableComponent>();
            this.DevObjProvider = devObjProvider;
            this.DevObjIdentifier = devObjIdentifier;
        }

        public virtual void LoadConfiguration()
        {
            this.LoadConfigData();
        }

        protected IParameterProvider NewConnParaProvider(
            IDeviceObjectProvider devObjProvider,
            string devObjIdentifier,
            int connectorId,
            long paramId)
        {
            return new ConnectorParameterProvider(devObjProvider, devObjIdentifier, connectorId, paramId, null);
        }

        protected void LoadProperty<T>(IConfigurableComponent<T> property, string propertyName) where T : struct
        {
            // A null property is ignored and never registered.
            if (property == null)
            {
                return;
            }
            ((IConfigurableComponent)property).LoadConfigData();
            // Data is loaded before registration. A name that is already present is overwritten,
            // so the last property registered under that name wins.
            if (this._subComponents.ContainsKey(propertyName))
            {
                this._subComponents[propertyName] = property;
            }
            else
            {
                this._subComponents.Add(propertyName, property);
            }
        }

        protected abstract void InitProperties(
            IDeviceObjectProvider devObjProvider,
            string devObjIdentifier);

        protected abstract void InitData();
    }
}
